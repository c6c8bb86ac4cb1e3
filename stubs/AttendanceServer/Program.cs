// A stand-in for the QualaRex attendance web service (api/v1.0/qualaRex), which can't be had here.
// Employees and branches come from attendance-data.json; each registered attendance is appended
// as one JSON line to the store file. Usage:
//   dotnet AttendanceServer.dll --urls http://127.0.0.1:PORT [--data FILE.json] [--store FILE.jsonl]
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AttendanceServer
{
    public record Branch(int Id, string Name, bool Active, double? Latitude, double? Longitude, int RadiusMeters);
    public record Employee(string URN, string Name, string LastName1, bool Active, int BranchId);
    public record AttendanceData(List<Branch> Branches, List<Employee> Employees);

    public class AttendanceSettings
    {
        public string DataPath { get; init; }
        public string StorePath { get; init; }
        public object StoreLock { get; } = new object();
    }

    public static class AttendanceService
    {
        const string BasePath = "/api/v1.0/qualaRex";
        // Keeps "+" and accented letters readable in the store file.
        static readonly JsonSerializerOptions StoreJson = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Builds the app with its endpoints, without running it.
        public static WebApplication Build(string[] args)
        {
            var options = new ConfigurationBuilder().AddCommandLine(args ?? Array.Empty<string>()).Build();
            var settings = new AttendanceSettings
            {
                DataPath = options["data"] ?? Path.Combine(AppContext.BaseDirectory, "attendance-data.json"),
                StorePath = options["store"] ?? Path.Combine(Path.GetTempPath(), $"attendances-{Guid.NewGuid():N}.jsonl"),
            };
            var data = JsonSerializer.Deserialize<AttendanceData>(File.ReadAllText(settings.DataPath),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            var builder = WebApplication.CreateBuilder(args ?? Array.Empty<string>());
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            builder.Services.AddSingleton(settings);
            var app = builder.Build();

            // Every request needs an APIKey header; its value is not checked.
            app.Use(async (context, next) =>
            {
                if (!context.Request.Headers.ContainsKey("APIKey"))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });

            app.MapGet(BasePath + "/employeeAttendanceValidationDetails/{urn}", (string urn) =>
            {
                var employee = data.Employees.FirstOrDefault(e => e.URN == urn);
                if (employee == null) return Failure("INVALIDURN");
                if (!employee.Active) return Failure("NOTACTIVEEMPLOYEE");
                var branch = data.Branches.FirstOrDefault(b => b.Id == employee.BranchId);
                if (branch == null || !branch.Active) return Failure("BRANCHINACTIVE");
                if (branch.Latitude == null || branch.Longitude == null) return Failure("BRANCHLOCATIONUNDEFINED");
                // No distance is computed here; the app compares its position with the branch.
                return Results.Ok(new
                {
                    Success = true,
                    ResponseCode = "SUCCESS",
                    employee.URN,
                    employee.Name,
                    employee.LastName1,
                    BranchLatitude = branch.Latitude.Value,
                    BranchLongitude = branch.Longitude.Value,
                    AttendanceLocationAccuracySetting = branch.RadiusMeters,
                });
            });

            app.MapPost(BasePath + "/RegisterAttendance", (JsonObject attendance) =>
            {
                attendance["ServerTime"] = DateTimeOffset.Now.ToString("o");
                lock (settings.StoreLock)
                {
                    File.AppendAllText(settings.StorePath, attendance.ToJsonString(StoreJson) + "\n");
                }
                return Results.Ok(new { Success = true });
            });

            return app;
        }

        // The JSON lines file the registered attendances are appended to.
        public static string StorePath(WebApplication app) =>
            app.Services.GetRequiredService<AttendanceSettings>().StorePath;

        static IResult Failure(string responseCode) =>
            Results.Ok(new { Success = false, ResponseCode = responseCode });
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var app = AttendanceService.Build(args);
            Console.WriteLine("attendance store: " + AttendanceService.StorePath(app));
            app.Run();
        }
    }
}
