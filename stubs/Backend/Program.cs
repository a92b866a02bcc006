// Stands in for the game's backend: POST /campaign with {"user_id","platform"} answers the ad
// campaigns of that platform from campaigns.json. Usage: Backend <port>
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

class Program
{
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static void Main(string[] args)
    {
        JsonElement campaigns = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json"))).RootElement;
        string address = "http://127.0.0.1:" + args[0] + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Console.WriteLine("listening on " + address.TrimEnd('/'));
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string answer = "";
            if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/campaign")
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    answer = Campaigns(reader.ReadToEnd(), campaigns);
                }
                context.Response.ContentType = "application/json";
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Campaigns(string body, JsonElement campaigns)
    {
        try
        {
            JsonElement request = JsonDocument.Parse(body).RootElement;
            if (request.GetProperty("user_id").GetString() != null && campaigns.TryGetProperty(request.GetProperty("platform").GetString(), out JsonElement list))
            {
                return Answer("10050", "ad campaigns fetched", JsonSerializer.Serialize(list, Options));
            }
        }
        catch (Exception)
        {
        }
        return Answer("10051", "bad request: user_id and platform (1 or 2) are required", "");
    }

    static string Answer(string code, string message, string result)
    {
        return JsonSerializer.Serialize(new { response_code = code, message = message, result = result }, Options);
    }
}
