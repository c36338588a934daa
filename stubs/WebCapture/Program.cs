/*
 * Stand-in for WebCapture.exe, the program that captures a web page as a picture, which is not
 * here. It fetches the page for real over HTTP or HTTPS within the timeout and prints its title as
 * "DocumentTitle: <title>", then writes a PNG of the asked size with the title (or the address,
 * for a page without one) drawn on white. A web renderer is not rebuilt: the page itself is not
 * drawn.
 *   WebCapture "<url>" "<out>.png" [-s<W>:<H>] [-t<timeout seconds>]
 * Exit codes: 0 done, 1 the page was not fetched (empty or unreachable address, timeout, HTTP
 * error), 10 bad arguments, 255 the picture was not written.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace WebCapture
{
    class Program
    {
        static int Main(string[] args)
        {
            int width = 1920, height = 1080, timeout = 60;
            string[] size = null;
            if (args.Length < 2)
                return 10;
            for (int i = 2; i < args.Length; i++)
            {
                string a = args[i];
                if (a.StartsWith("-s") && (size = a.Substring(2).Split(':')).Length == 2
                    && int.TryParse(size[0], out width) && int.TryParse(size[1], out height) && width > 0 && height > 0)
                    continue;
                if (a.StartsWith("-t") && int.TryParse(a.Substring(2), out timeout) && timeout > 0)
                    continue;
                return 10;
            }

            string address = args[0].Trim(), title;
            try
            {
                title = FetchTitle(address, timeout);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0}: {1}", address, e.Message);
                return 1;
            }
            Console.WriteLine("DocumentTitle: " + title);

            try
            {
                using (Bitmap picture = new Bitmap(width, height))
                {
                    using (Graphics g = Graphics.FromImage(picture))
                    using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(8, height / 20), GraphicsUnit.Pixel))
                    using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    {
                        g.Clear(Color.White);
                        g.DrawString(title.Length > 0 ? title : address, font, Brushes.Black,
                            new RectangleF(width / 20f, height / 20f, width * 0.9f, height * 0.9f), centre);
                    }
                    picture.Save(args[1], ImageFormat.Png);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0}: {1}", args[1], e.Message);
                return 255;
            }
            return 0;
        }

        /// <summary>Fetches the page and returns its title, empty when it has none.</summary>
        static string FetchTitle(string address, int timeoutSeconds)
        {
            // A bare host name is taken as a browser takes it.
            if (address.Length > 0 && !address.Contains("://"))
                address = "http://" + address;
            Uri uri = new Uri(address);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new NotSupportedException("only http and https addresses are fetched");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Timeout = request.ReadWriteTimeout = timeoutSeconds * 1000;
            request.UserAgent = "Mozilla/5.0 (compatible; WebCapture)";

            byte[] page;
            string charset;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream body = response.GetResponseStream())
            using (MemoryStream copy = new MemoryStream())
            {
                body.CopyTo(copy);
                page = copy.ToArray();
                charset = Charset(response.ContentType);
            }

            // The text's encoding: from the response header, else from the page's meta tag, else UTF-8.
            Encoding encoding = Encoding.UTF8;
            try
            {
                encoding = Encoding.GetEncoding(charset ?? Charset(Encoding.ASCII.GetString(page)) ?? "utf-8");
            }
            catch (ArgumentException)
            {
            }

            Match title = Regex.Match(encoding.GetString(page), "<title[^>]*>(.*?)</title>",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return Regex.Replace(WebUtility.HtmlDecode(title.Groups[1].Value), "\\s+", " ").Trim();
        }

        static string Charset(string text)
        {
            Match m = Regex.Match(text ?? "", "charset=[\"']?([\\w.:-]+)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}
