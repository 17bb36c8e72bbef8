// The district web services stand-in's entry point.
namespace Services
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("services stand-in: not written yet");
            return 0;
        }
    }
}
