// Stands in for the chat robot's plugin contract: the members the robot calls on each plugin.
namespace PluginInterface
{
    public interface IPlugin
    {
        string PluginName();

        string PluginDescription();

        string PluginAuthor();

        string[] SupportCommand();

        bool CanIExecuteIt(string command);

        string Execute(string command);
    }
}
