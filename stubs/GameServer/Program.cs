// The servers' stand-in: written by its issue.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
