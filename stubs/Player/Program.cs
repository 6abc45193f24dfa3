// The start (stand-in for the engine's player): written by the engine stand-in's issue.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
