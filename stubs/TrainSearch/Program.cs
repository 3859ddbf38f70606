// Stands in for the train search site: serves its result page, computed from the timetable in trains.txt.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace TrainSearch
{
    public class Program
    {
        static Encoding gb2312 = Encoding.GetEncoding("gb2312");

        static string row = "<tr bgcolor=\"#ffffff\" onMouseOver=\"this.bgColor='#eeeeee';\" onMouseOut=\"this.bgColor='#ffffff';\">\n";

        static string cell = "<td align=\"center\">{0}</td>\n";

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on the port for any host name, since requests come through the HTTP proxy setting.
        /// </summary>
        public static void Start(int port)
        {
            string[] trains = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trains.txt"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // RawUrl keeps the GB2312 bytes of the query as they were sent.
                    string raw = context.Request.RawUrl;
                    byte[] page = new byte[0];
                    if (context.Request.Url.AbsolutePath == "/chaxun2/result.asp")
                    {
                        NameValueCollection query = HttpUtility.ParseQueryString(raw.Substring(raw.IndexOf('?') + 1), gb2312);
                        page = gb2312.GetBytes(Result(trains, query["txtChuFa"], query["txtDaoDa"]));
                        context.Response.ContentType = "text/html; charset=gb2312";
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// One row for each train that stops at a station beginning with from and, later, at one beginning with to.
        /// </summary>
        static string Result(string[] trains, string from, string to)
        {
            StringBuilder sb = new StringBuilder("<html><body><table>\n");
            foreach (string train in trains)
            {
                // The train number, then each stop's station, time and hard-seat fare from the first stop.
                string[] fields = train.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int board = 1;
                while (board < fields.Length && !fields[board].StartsWith(from))
                {
                    board += 3;
                }
                int alight = board + 3;
                while (alight < fields.Length && !fields[alight].StartsWith(to))
                {
                    alight += 3;
                }
                if (alight >= fields.Length)
                {
                    continue;
                }
                string fare = fields[board + 2] == "-" ? "-" : (int.Parse(fields[alight + 2]) - int.Parse(fields[board + 2])).ToString();
                string[] cells = { fields[0], fields[board], fields[board + 1], fields[alight], fields[alight + 1], "", "", fare, "", "", "", "" };
                sb.Append(row);
                foreach (string text in cells)
                {
                    sb.AppendFormat(cell, text);
                }
                sb.Append("</tr>\n");
            }
            return sb.Append("</table></body></html>\n").ToString();
        }
    }
}
