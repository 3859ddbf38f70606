/*
 * Answers chat commands of the form "火车换乘:A-B" by looking up direct trains between two stations on
 * a timetable site. A host checks a command with CanIExecuteIt before calling Execute. Execute
 * splits out the two station names, fetches the site's result page as GB2312 text and passes it to
 * RegexTrainLine. RegexTrainLine scrapes the table rows into one reply line.
 */
using PluginInterface;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Net;

namespace RailwayStation
{
    public class Plugin : IPlugin
    {
        /// <summary>
        /// {0} and {1} take the first and second station names, URL-encoded in GB2312 by Execute.
        /// </summary>
        string railwayUrl = "http://search.huochepiao.com/chaxun2/result.asp?txtChuFa={0}&txtDaoDa={1}";

        /// <summary>
        /// {0} and {1} go before the colon, {2} after the dash, then departure time, arrival time
        /// and hard-seat fare; RegexTrainLine fills them in that order.
        /// </summary>
        string format = "{0}:{1}-{2},发时{3}到时{4},硬座票价{5}";

        /// <summary>
        /// 获取插件名称
        /// </summary>
        /// <returns></returns>
        public string PluginName()
        {
            return "火车换乘信息查询";
        }

        /// <summary>
        /// 获取插件功能简介
        /// </summary>
        /// <returns></returns>
        public string PluginDescription()
        {
            return "查询两站之间火车车次情况";
        }

        /// <summary>
        /// 获取插件作者信息
        /// </summary>
        /// <returns></returns>
        public string PluginAuthor()
        {
            return "作者：示例作者(sample-author)" +
            "\r\nauthor@example.com" +
            "\r\nhttp://blog.example/sample-author";
        }

        /// <summary>
        /// 获取插件能够支持的所有命令
        /// </summary>
        /// <returns></returns>
        public string[] SupportCommand()
        {
            return new string[] { "火车换乘:北京-南京（可以任意填写火车站名称）" };
        }

        /// <summary>
        /// 来自QQ机器人的调用，可以用来检查命令是否是插件所支持的命令
        /// </summary>
        /// <param name="command">所给命令</param>
        /// <returns>返回命令的有效性</returns>
        public bool CanIExecuteIt(string command)
        {
            string head = "火车换乘:";
            if (command.StartsWith(head))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command">火车换乘命令</param>
        /// <returns>执行插件后的结果</returns>
        public string Execute(string command)
        {
            // Only the prefix's length is used, so the first five characters are dropped whichever
            // colon the command used.
            string route = command.Remove(0, "火车换乘：".Length);

            // The stations are split at a half- or full-width dash. With fewer than two, the
            // command's form is sent back.
            string[] ArrayCity = route.Split(new string[] { "-", "－" }, StringSplitOptions.RemoveEmptyEntries);
            // Names beyond the second are ignored; a route such as "北京" alone yields one entry, so
            // the usage text is returned.
            if (ArrayCity.Length < 2)
            {
                return SupportCommand()[0];
            }

            string url = string.Format(railwayUrl, HttpUtility.UrlEncode(ArrayCity[0], Encoding.GetEncoding("gb2312")),
                HttpUtility.UrlEncode(ArrayCity[1], Encoding.GetEncoding("gb2312")));
            using (WebClient wc = new WebClient())
            {
                // The page is decoded with the same GB2312 encoding used for the query, so Chinese
                // cell text comes back readable.
                wc.Encoding = Encoding.GetEncoding("gb2312");
                string oldHtml = wc.DownloadString(url);//获取原始数据
                if (string.IsNullOrEmpty(oldHtml))
                {
                    return "获取火车换乘信息失败！";
                }
                return RegexTrainLine(oldHtml);
            }
        }

        private string RegexTrainLine(string oldHtml)
        {
            StringBuilder sb = new StringBuilder();
            string pattern = "<@ bgcolor=\"#ffffff\" onMouseOver=\"this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">(?<key>[^@]*)</@>";
            // Turning every "tr" into "@" lets [^@]* capture one table row and stop at its closing
            // tag.
            MatchCollection mc = Regex.Matches(oldHtml.Replace("tr", "@"), pattern);
            if (mc == null || mc.Count == 0)
            {
                sb.Append("您查询的两站之间没有直达线路,请考虑从中转站换乘");
                return sb.Replace("硬座票价-", "无硬座").ToString();
            }
            string cellPattern = "<td align=\"center\"(.)*>(?<key>[^>]*)</td>";
            for (int i = 0; i < mc.Count; i++)
            {
                if (mc[i] != null)
                {
                    // The "</a>" closing tags are removed before cells are matched, because a cell
                    // value may not contain '>'.
                    string row = Regex.Replace(Regex.Replace(mc[i].Groups["key"].Value, "<a (^<)*>", ""), "</a>", "");
                    MatchCollection cells = Regex.Matches(row, cellPattern);
                    // Rows with exactly 12 cells are treated as train rows; any other row appends
                    // the no-direct-route notice and stops the scan, after any rows already
                    // written.
                    if (cells.Count == 12)
                    {
                        if (i == 0)
                        {
                            sb.Append("两站之间的直达车次如下：");
                        }
                        // Cells are reordered: 0 and 1, then 3, then 2 as departure, 4 as arrival
                        // and 7 as the fare.
                        sb.Append(string.Format(format, cells[0].Groups["key"].Value,
                            cells[1].Groups["key"].Value, cells[3].Groups["key"].Value,
                            cells[2].Groups["key"].Value, cells[4].Groups["key"].Value,
                            cells[7].Groups["key"].Value));
                        // A full-width semicolon separates rows, with none after the last.
                        if (i < (mc.Count - 1))
                        {
                            sb.Append("；");
                        }
                    }
                    else
                    {
                        sb.Append("您查询的两站之间没有直达线路,请考虑从中转站换乘");
                        break;
                    }
                }
            }
            // A fare shown as "-" reads as "硬座票价-", which becomes "无硬座".
            return sb.Replace("硬座票价-", "无硬座").ToString();
        }
    }
}
