/*
 * Defines an entry point whose Main is empty, so running it does nothing.
 */
namespace XManager.Logic
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
