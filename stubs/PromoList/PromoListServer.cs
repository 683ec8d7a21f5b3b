// Stand-in for the cross-promotion list server that CPS.cpsUrl points at (not the service): a small HTTP server on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class PromoListServer
{
    // The list it answers with ({ "h": [ ... ] }, what CPSJson reads); read at each request.
    public static string dataFile = Path.Combine(AppContext.BaseDirectory, "PromoList", "games.json");

    private static string url;

    // Starts listening on a free port (once) and returns the list's URL, for CPS.cpsUrl.
    public static string Start()
    {
        if (url != null) return url;
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (true) answer(listener.AcceptTcpClient());
        });
        thread.IsBackground = true;
        thread.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/gamesList";
        return url;
    }

    // Answers GET /gamesList?t=..&p=..&tst=..&g=..&z=.. with the list; any other path is not found.
    private static void answer(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            bool found = request.Length > 1 && request[1].Split('?')[0] == "/gamesList";
            byte[] body = found ? File.ReadAllBytes(dataFile) : new byte[0];
            string head = found ? "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\n" : "HTTP/1.1 404 Not Found\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
