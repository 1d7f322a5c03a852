// Stand-in for the Android phone: a thin loop that reads one command a line and prints the screen after it.
using System;

namespace Device
{
    static class Program
    {
        static void Main(string[] args)
        {
            var at = Array.IndexOf(args, "--folder");
            var phone = new Phone(at >= 0 ? args[at + 1] : ".device");
            if (Array.IndexOf(args, "--offline") >= 0)
                phone.Online = false;
            phone.Launch();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                    continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Console.WriteLine(phone.Do(line));
            }
        }
    }
}
