// The host: builds the game's scenes in code and plays them from an input script.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
