/*
 * Drives the low-code HTTP API end to end through an in-memory test server, with each test on its
 * own SQLite file. Helpers send requests with a permissions header, check for 200 and read a
 * dotted JSON path. The admin endpoints reply with a ResponseData wrapper, so their paths start
 * with data, while the plain CRUD endpoints return bare DTOs. The tests pin paging, filtering,
 * sorting, cascade deletion and the status codes for unknown ids and missing permissions.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace QuaviNia.XTime.LowCode.Tests;

public class LowCodeApiTests
{
    /// <summary>
    /// Sixteen permission names, four areas by four actions, such as LowCode.Admin.LowCodes.Create,
    /// or LowCode.LowCodes where the action is empty.
    /// </summary>
    private static readonly string All = string.Join(",",
        from name in new[] { "Admin.LowCodes", "Admin.LowCodeRecords", "LowCodes", "LowCodeRecords" }
        from action in new[] { "", ".Create", ".Update", ".Delete" }
        select "LowCode." + name + action);
    private const string Admin = "low-codes-admin/", RecordsAdmin = "low-code-records-admin/";
    private readonly Guid _channel = Guid.NewGuid();
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own database file
    /// named by a fresh Guid, which the host creates on start.
    /// </summary>
    private readonly WebApplicationFactory<Program> _factory = new WebApplicationFactory<Program>()
        .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:Default", $"Data Source={Guid.NewGuid()}.db"));

    private Task<HttpResponseMessage> Send(string url, HttpMethod method = null, object body = null, string permissions = "")
    {
        var request = new HttpRequestMessage(method ?? (body == null ? HttpMethod.Get : HttpMethod.Post), "api/app/" + url);
        request.Content = body == null ? null : JsonContent.Create(body);
        // Empty permissions send all sixteen names; null sends no header, so the caller is not
        // signed in.
        if (permissions != null)
        {
            request.Headers.Add("X-Permissions", permissions == "" ? All : permissions);
        }
        return _factory.CreateClient().SendAsync(request);
    }

    private async Task<string> Read(string path, string url, HttpMethod method = null, object body = null)
    {
        var response = await Send(url, method, body);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var json = await response.Content.ReadFromJsonAsync<JsonElement>();
        foreach (var key in path.Split('.'))
        {
            // A numeric segment indexes an array, so data.items.0.id reads the first item's id.
            // ToString then gives raw JSON for objects, digits for numbers, and True or False for
            // booleans.
            json = int.TryParse(key, out var index) ? json[index] : json.GetProperty(key);
        }
        return json.ToString();
    }

    private Task<string> CreateConfig(string name, int status = 1, int type = 1, int sort = 0)
    {
        // Status 1, type 1 and systemType 1 are Enable, Page and Web.
        return Read("data.id", "low-codes-admin", body: new { channelId = _channel, name, code = "c", config = "{}", status, type, systemType = 1, sort });
    }

    private async Task<string> CreateRecord(string lowCodeId = null, int status = 1)
    {
        // Records go through the plain CRUD endpoint, whose bare DTO puts the id at the top level;
        // without a config id, a Home config is created first.
        return await Read("id", "low-code-records", body: new { lowCodeId = lowCodeId ?? await CreateConfig("Home"), content = "hi", status });
    }

    [Fact]
    public async Task CreateAndGetConfig()
    {
        var id = await CreateConfig("Home");
        Assert.Equal("Home", await Read("data.name", Admin + id));
        Assert.Equal(_channel.ToString(), await Read("data.channelId", Admin + id));
    }

    [Fact]
    public async Task UpdateConfig()
    {
        var id = await CreateConfig("Home");
        // Status 2 is Disable.
        await Read("data.id", Admin + id, HttpMethod.Put, new { name = "Form", status = 2, sort = 5 });
        Assert.Equal("Form", await Read("data.name", Admin + id));
        Assert.Equal("2", await Read("data.status", Admin + id));
    }

    [Fact]
    public async Task DeleteConfig_RemovesItsRecords()
    {
        var id = await CreateConfig("Home");
        var record = await CreateRecord(id);
        Assert.Equal("True", await Read("data.result", Admin + id, HttpMethod.Delete));
        // After the delete, the config reads as status 3 and its record as status 2, both still
        // with HTTP 200, so deleting a config also deletes its records.
        Assert.Equal("3", await Read("status", Admin + id));
        Assert.Equal("2", await Read("status", RecordsAdmin + record));
    }

    [Fact]
    public async Task PageConfigs_FiltersAndSortsDescending()
    {
        await CreateConfig("Alpha", sort: 1);
        await CreateConfig("Beta", status: 2, type: 2, sort: 3);
        await CreateConfig("Gamma", sort: 2);
        async Task<string> Names(string filter)
        {
            var data = JsonSerializer.Deserialize<JsonElement>(await Read("data", $"low-codes-admin/page?ChannelId={_channel}{filter}"));
            return data.GetProperty("totalCount") + ":" + string.Join(",", data.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("name")));
        }
        // The order follows Sort descending: Beta 3, Gamma 2, Alpha 1.
        Assert.Equal("3:Beta,Gamma,Alpha", await Names(""));
        Assert.Equal("1:Beta", await Names("&Status=2"));
        // Status 9 names no member and filters nothing, so all three configs return.
        Assert.Equal("3:Beta,Gamma,Alpha", await Names("&Status=9"));
        Assert.Equal("2:Gamma,Alpha", await Names("&Type=1"));
        Assert.Equal("1:Gamma", await Names("&Keyword=mm"));
        // Page 2 of size 2 skips two rows and leaves only Alpha, while the total stays 3.
        Assert.Equal("3:Alpha", await Names("&PageIndex=2&PageSize=2"));
    }

    [Fact]
    public async Task GetRecord_WithItsConfigName()
    {
        var record = await CreateRecord();
        Assert.Equal("Home", await Read("data.lowCodeName", RecordsAdmin + record));
    }

    [Fact]
    public async Task PageRecords_ByStatusAndPage()
    {
        var id = await CreateConfig("Home");
        await CreateRecord(id);
        await CreateRecord(id);
        var record = await CreateRecord(id, 2);
        Assert.Equal(record, await Read("data.items.0.id", $"low-code-records-admin/page?LowCodeId={id}&Status=2"));
        var page = JsonSerializer.Deserialize<JsonElement>(await Read("data", $"low-code-records-admin/page?LowCodeId={id}&PageIndex=2&PageSize=2"));
        // Three records in pages of two, so page 2 holds one and the total is 3.
        Assert.Equal("3 1", page.GetProperty("totalCount") + " " + page.GetProperty("items").GetArrayLength());
    }

    [Fact]
    public async Task UpdateRecord_SetsItsStatus()
    {
        var record = await CreateRecord();
        await Read("data.id", RecordsAdmin + record, HttpMethod.Put, new { status = 2 });
        Assert.Equal("2", await Read("data.status", RecordsAdmin + record));
    }

    [Fact]
    public async Task DeleteRecord()
    {
        var record = await CreateRecord();
        Assert.Equal("True", await Read("data.result", RecordsAdmin + record, HttpMethod.Delete));
        Assert.Equal("2", await Read("status", RecordsAdmin + record));
    }

    [Fact]
    public async Task ConfigsCrud()
    {
        var id = await Read("id", "low-codes", body: new { channelId = _channel, name = "Home", status = 1 });
        await Read("name", "low-codes/" + id, HttpMethod.Put, new { name = "Form" });
        Assert.Equal("Form", await Read("name", "low-codes/" + id));
        Assert.Equal(id, await Read("items.0.id", "low-codes?MaxResultCount=1"));
        // A method that returns a plain Task answers 200 with no body, so the status code is read
        // directly.
        Assert.Equal(HttpStatusCode.OK, (await Send("low-codes/" + id, HttpMethod.Delete)).StatusCode);
        Assert.Equal("0", await Read("totalCount", "low-codes"));
    }

    [Fact]
    public async Task RecordsCrud_MakesARecordNow()
    {
        var id = await CreateRecord();
        // CreateDate comes from the entity's default, so it must fall within the last minute.
        Assert.True(DateTime.Parse(await Read("createDate", "low-code-records/" + id)) > DateTime.Now.AddMinutes(-1));
        Assert.Equal(id, await Read("items.0.id", "low-code-records"));
    }

    [Fact]
    public async Task Sample_AuthorizedOnlyWhenSignedIn()
    {
        Assert.Equal("42", await Read("value", "sample"));
        Assert.Equal("42", await Read("value", "sample/authorized"));
        // Without the header the caller is anonymous and gets 401, unlike a signed-in caller who
        // lacks a permission and gets 403.
        Assert.Equal(HttpStatusCode.Unauthorized, (await Send("sample/authorized", permissions: null)).StatusCode);
    }

    [Fact]
    public async Task UnknownIds()
    {
        Assert.Equal("3", await Read("status", Admin + Guid.NewGuid()));
        Assert.Equal("2", await Read("status", RecordsAdmin + Guid.NewGuid()));
        // The admin endpoints report a missing id in the body, while the plain CRUD lookup throws
        // KeyNotFoundException, which the exception filter turns into 404.
        Assert.Equal(HttpStatusCode.NotFound, (await Send("low-codes/" + Guid.NewGuid())).StatusCode);
    }

    [Fact]
    public async Task MissingPermission_IsRefused()
    {
        var config = new { channelId = _channel, name = "Home" };
        // Each caller holds only the read permission, not the .Create one, and is refused with
        // 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await Send("low-codes-admin", null, config, "LowCode.Admin.LowCodes")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await Send("low-codes", null, config, "LowCode.LowCodes")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Send($"low-codes-admin/page?ChannelId={_channel}", permissions: null)).StatusCode);
    }
}
