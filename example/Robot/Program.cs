// Does the chat robot's part: lists the plugin, then answers the messages read from standard input.
using PluginInterface;
using System;

namespace Robot
{
    class Program
    {
        static void Main(string[] args)
        {
            IPlugin plugin = new RailwayStation.Plugin();
            Console.WriteLine(plugin.PluginName());
            Console.WriteLine(plugin.PluginDescription());
            Console.WriteLine(plugin.PluginAuthor());
            Console.WriteLine(string.Join("\n", plugin.SupportCommand()));
            string message;
            while ((message = Console.ReadLine()) != null)
            {
                if (!plugin.CanIExecuteIt(message))
                {
                    continue;
                }
                try
                {
                    Console.WriteLine(plugin.Execute(message));
                }
                catch (Exception ex)
                {
                    // Logged in one line, as the robot would, and the next message is read.
                    Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
                }
            }
        }
    }
}
