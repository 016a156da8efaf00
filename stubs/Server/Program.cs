// Stand-in for the two services lorviZo talks to and that cannot be had here:
//  - the backend "LoyaltyAPIWeb" (GET|POST /LoyaltyAPIWeb/?token=…&funcao=N&…, one classRetorno JSON object back);
//  - the CEP look-up used by classesAPP's clsEndereco (GET /ws/{cep}/json/, viacep's shape).
// State lives in memory and starts from seed.json beside the program (Backend.cs); every reply is computed
// from that state and the request. Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5077
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using classesAPP;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k =>
{
    // Funcao 2, 12 and 28 carry a whole JSON object (28 even a photo) in the query string.
    k.Limits.MaxRequestBufferSize = 8 * 1024 * 1024;
    k.Limits.MaxRequestLineSize = 4 * 1024 * 1024;
    k.Limits.MaxRequestHeadersTotalSize = 8 * 1024 * 1024;
    k.Limits.MaxRequestBodySize = 64 * 1024 * 1024;
});
var app = builder.Build();

var seedPath = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var backend = new Backend(seedPath);

app.MapMethods("/LoyaltyAPIWeb", new[] { "GET", "POST" }, async ctx =>
{
    string body = "";
    if (HttpMethods.IsPost(ctx.Request.Method))
        using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            body = await reader.ReadToEndAsync();

    var req = new Req(ctx.Request.Query, body);
    classRetorno reply;
    lock (backend)
    {
        try { reply = backend.Handle(req); }
        catch (Exception ex) { reply = Backend.Erro("Erro no servidor: " + ex.Message); }
    }
    Console.WriteLine($"{ctx.Request.Method} funcao={req.Str("funcao")} -> {(reply.error || !string.IsNullOrEmpty(reply.messageErroAmigavel) ? "erro: " + reply.messageError + reply.messageErroAmigavel : "ok")}");
    await Json.Write(ctx, reply);
});

// The CEP service: viacep answers {"erro": true} for a CEP it does not know.
app.MapGet("/ws/{cep}/json", async (HttpContext ctx, string cep) =>
{
    classEndereco endereco;
    lock (backend) endereco = backend.Cep(cep);
    await Json.Write(ctx, endereco != null ? endereco : new { erro = true });
});

app.Run();

/// <summary>The request: query parameters (looked up without regard to case) and the POST body.</summary>
class Req
{
    readonly IQueryCollection query;
    public readonly string Body;
    public Req(IQueryCollection query, string body) { this.query = query; Body = body; }

    public string Str(string name) => query.TryGetValue(name, out var v) ? v.ToString() : null;   // IQueryCollection ignores case
    public int Int(string name) => int.TryParse(Str(name)?.Trim(), out var n) ? n : 0;
    public bool Bool(string name) => Str(name)?.Trim().ToLowerInvariant() is "true" or "1";
    /// <summary>The app formats decimals with the phone's culture: "1,5" or "1.5".</summary>
    public decimal Dec(string name) =>
        decimal.TryParse(Str(name)?.Trim().Replace(',', '.'), System.Globalization.NumberStyles.Number,
            System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;
    public T Obj<T>(string name) => Json.Read<T>(Str(name));
    public T BodyAs<T>() => Json.Read<T>(Body);
}

/// <summary>Newtonsoft, as the client uses it, with the app's classes as they are.</summary>
static class Json
{
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new AppContracts(),
        NullValueHandling = NullValueHandling.Ignore,
    };

    public static T Read<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);

    public static async Task Write(HttpContext ctx, object value)
    {
        ctx.Response.StatusCode = 200;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(JsonConvert.SerializeObject(value, settings), Encoding.UTF8);
    }

    /// <summary>
    /// Leaves out what the client cannot take back: get-only display properties (some throw on a null
    /// unit) and the Xamarin.Forms Color lists, which the client's objects pre-fill and Json.NET would
    /// append to. classListaMercadorias opens a DependencyService in its constructor, so it is built
    /// without running the constructor.
    /// </summary>
    class AppContracts : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
        {
            var p = base.CreateProperty(member, ms);
            if (member is PropertyInfo pi && !pi.CanWrite && pi.DeclaringType.Assembly == typeof(classRetorno).Assembly) p.ShouldSerialize = _ => false;
            if (IsForms(p.PropertyType)) p.Ignored = true;
            return p;
        }

        protected override JsonObjectContract CreateObjectContract(Type type)
        {
            var c = base.CreateObjectContract(type);
            if (type == typeof(classListaMercadorias)) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
            return c;
        }

        static bool IsForms(Type t) =>
            t != null && ((t.Namespace ?? "").StartsWith("Xamarin.Forms") || t.GetGenericArguments().Any(IsForms));
    }
}
