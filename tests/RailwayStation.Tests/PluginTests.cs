using PluginInterface;
using System.Net;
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

        [Fact]
        public void ListsDirectTrainsFromTheSearchSite()
        {
            TrainSearch.Program.Start(18231);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18231");
            IPlugin plugin = new Plugin();
            string trains = "两站之间的直达车次如下：T109:北京-南京,发时20:09到时06:20,硬座票价148；D701:北京南-南京,发时19:38到时05:57,无硬座";
            Assert.Equal(trains, plugin.Execute("火车换乘:北京-南京"));
            // A full-width dash between the stations gives the same answer as an ASCII hyphen.
            Assert.Equal(trains, plugin.Execute("火车换乘:北京－南京"));
            // A command with no dash returns the first SupportCommand entry.
            Assert.Equal(plugin.SupportCommand()[0], plugin.Execute("火车换乘:北京"));
            Assert.Equal("您查询的两站之间没有直达线路,请考虑从中转站换乘", plugin.Execute("火车换乘:上海-北京"));
        }
    }
}
