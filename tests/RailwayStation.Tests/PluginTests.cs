using PluginInterface;
using Xunit;

namespace RailwayStation.Tests
{
    public class PluginTests
    {
        [Fact]
        public void AcceptsOnlyTrainCommands()
        {
            IPlugin plugin = new Plugin();
            Assert.True(plugin.CanIExecuteIt("火车换乘:北京-南京"));
            Assert.False(plugin.CanIExecuteIt("北京-南京"));
        }
    }
}
