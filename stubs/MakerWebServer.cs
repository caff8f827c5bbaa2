// Stand-in for the maker's two web servers, on 127.0.0.1 at a free port: a GET returns the file of that
// name from the ad config folder; the licence check (a POST) is always refused.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class MakerWebServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;

    public string Url { get; }

    public MakerWebServer(string folder)
    {
        this.folder = folder;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            byte[] reply;
            string file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
            if (context.Request.HttpMethod == "POST")
            {
                StandInLog.Print("licence check refused: " + new StreamReader(context.Request.InputStream).ReadToEnd());
                context.Response.StatusCode = 403;
                reply = Encoding.UTF8.GetBytes("refused");
            }
            else if (File.Exists(file))
            {
                reply = File.ReadAllBytes(file);
            }
            else
            {
                context.Response.StatusCode = 404;
                reply = Encoding.UTF8.GetBytes("not found");
            }
            context.Response.OutputStream.Write(reply);
            context.Response.Close();
        }
    }

    public void Stop()
    {
        listener.Close();
    }
}
