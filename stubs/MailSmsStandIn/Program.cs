// Stand-in for the company's mail server and SMS gateway, which can't be reached from these machines.
// An SMTP server and an HTTP SMS gateway on 127.0.0.1 that keep each message they receive as a file
// in the folder given (mail-N.eml, sms-N.txt).
// Usage: MailSmsStandIn <folder> [smtp port, 2525] [sms port, 2580]
using System.Net;
using System.Net.Sockets;

// Runs loopback SMTP and HTTP SMS listeners that save each message to a numbered file; Save's
// shared counter is incremented atomically, so concurrent saves get distinct numbers. The HTTP
// loop keeps the program alive.
string folder = args.Length > 0 ? args[0] : "messages";
int smtpPort = args.Length > 1 ? int.Parse(args[1]) : 2525;
int smsPort = args.Length > 2 ? int.Parse(args[2]) : 2580;
Directory.CreateDirectory(folder);
int count = 0;
string Save(string prefix, string extension, string text)
{
    string path = Path.Combine(folder, prefix + "-" + Interlocked.Increment(ref count) + extension);
    File.WriteAllText(path, text);
    return Path.GetFileNameWithoutExtension(path);
}

var smtp = new TcpListener(IPAddress.Loopback, smtpPort);
smtp.Start();
_ = Task.Run(async () =>
{
    while (true)
    {
        TcpClient client = await smtp.AcceptTcpClientAsync();
        _ = Task.Run(() => Converse(client));
    }
});

void Converse(TcpClient client)
{
    using (client)
    using (var reader = new StreamReader(client.GetStream()))
    using (var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
    {
        writer.WriteLine("220 127.0.0.1 SMTP stand-in");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string verb = line.Split(' ')[0].ToUpperInvariant();
            // Any AUTH succeeds and unknown verbs get 250, where a real SMTP server would check or
            // reject them.
            if (verb == "EHLO")
                writer.Write("250-127.0.0.1\r\n250-AUTH LOGIN PLAIN\r\n250 OK\r\n");
            else if (verb == "AUTH" && line.ToUpperInvariant().StartsWith("AUTH LOGIN"))
            {
                if (line.Split(' ').Length < 3)
                {
                    writer.WriteLine("334 VXNlcm5hbWU6");
                    reader.ReadLine();
                }
                writer.WriteLine("334 UGFzc3dvcmQ6");
                reader.ReadLine();
                writer.WriteLine("235 Authenticated");
            }
            else if (verb == "AUTH")
                writer.WriteLine("235 Authenticated");
            else if (verb == "DATA")
            {
                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                var message = new System.Text.StringBuilder();
                while ((line = reader.ReadLine()) != null && line != ".")
                    message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                writer.WriteLine("250 Queued as " + Save("mail", ".eml", message.ToString()));
            }
            else if (verb == "QUIT")
            {
                writer.WriteLine("221 Bye");
                return;
            }
            else
                writer.WriteLine("250 OK");
        }
    }
}

var sms = new HttpListener();
sms.Prefixes.Add("http://127.0.0.1:" + smsPort + "/");
sms.Start();
while (true)
{
    HttpListenerContext context = await sms.GetContextAsync();
    var query = context.Request.QueryString;
    string answer = string.IsNullOrEmpty(query["key"]) || string.IsNullOrEmpty(query["to"])
        ? "ERROR: key and to are required"
        : "OK " + Save("sms", ".txt", "To: " + query["to"] + "\nKey: " + query["key"] + "\n\n" + query["text"]);
    byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
    context.Response.StatusCode = answer.StartsWith("OK") ? 200 : 400;
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
