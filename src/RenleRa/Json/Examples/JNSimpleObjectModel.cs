using System.Collections.Generic;

namespace RenleRa.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass
    }

    /// <summary>
    /// The plain object JNBsonSample writes to BSON and reads back.
    /// </summary>
    public class JNSimpleObjectModel
    {
        public int IntValue;
        public float FloatValue;
        public string StringValue;
        public List<int> IntList;
        public JNObjectType ObjectType;
    }
}
