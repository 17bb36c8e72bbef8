// The phone stand-in's entry point: starts the app as the platform head would.
namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("phone stand-in: not written yet");
            return 0;
        }
    }
}
