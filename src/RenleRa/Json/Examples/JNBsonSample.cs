/*
 * Round-trips a sample object through BSON with Json.NET: it is serialized into an in-memory
 * stream, the bytes are copied out, and a new stream over them is read back into a fresh object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System.Collections.Generic;
using System.IO;

namespace RenleRa.Json.Examples
{
    public class JNBsonSample
    {
        public void Sample()
        {
            var simpleObject = new JNSimpleObjectModel {IntValue = 5, FloatValue = 4.98f, StringValue = "Simple Object", IntList = new List<int> {4, 7, 25, 34}, ObjectType = JNObjectType.BaseClass};
            byte[] data = new byte[] { };

            using (var ms = new MemoryStream())
            {
                // The writer is disposed before the bytes are copied out so its output is flushed;
                // MemoryStream.ToArray still works on a closed stream.
                using (var bw = new BsonWriter(ms))
                {
                    var s = new JsonSerializer();
                    s.Serialize(bw, simpleObject);
                }

                data = ms.ToArray();
            }

            JNSimpleObjectModel testObject;

            using (var ms = new MemoryStream(data))
            {
                // By default the reader expects a root object, not an array, which matches what
                // was written.
                using (var br = new BsonReader(ms))
                {
                    var s = new JsonSerializer();
                    testObject = s.Deserialize<JNSimpleObjectModel>(br);
                }
            }
        }
    }
}
