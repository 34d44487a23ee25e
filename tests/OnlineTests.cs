/*
 * Runs the World level browser against a level server process started with dotnet on a loopback
 * port. The server serves files each test writes into its own temporary folder. The constructor
 * writes three levels, each as a .conduct level file plus a .json file with author, creation time
 * and download count, and gives only beta a thumbnail. open picks the port, points the game at it,
 * starts the server unless told not to, and loads the scene. Dispose stops the server, resets
 * static browser and editor state, and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using LevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The "World" scene against the level server stand-in, run from its build on a free loopback port.
public class OnlineTests : GameTest, IDisposable {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh folder.
    /// </summary>
    readonly string levels = Directory.CreateTempSubdirectory("levels").FullName;
    Process server;

    public OnlineTests() {
        level("alpha", "Alpha Loop", 7, "2024-05-01", true);
        level("beta", "Beta Junction", 30, "2025-01-15");
        level("gamma", "Gamma Yard", 2, "2023-11-02");
        // A PNG's signature and header: 256 x 128.
        File.WriteAllBytes(Path.Combine(levels, "beta.png"), new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 0, 0, 0, 0, 128 });
    }

    /// <summary>
    /// completed.ToString() gives True or False, so it is lowered to the JSON literals true and
    /// false. Each level has a single piece and no stations or wagons.
    /// </summary>
    void level(string id, string name, int downloads, string date, bool completed = false) {
        File.WriteAllText(Path.Combine(levels, id + ".conduct"), "{\"version\":\"1.1\",\"properties\":{\"name\":\"" + name
            + "\",\"timeLimit\":90,\"passengerTarget\":12,\"completedByAuthor\":" + completed.ToString().ToLower() + "},"
            + "\"pieceInfos\":[{\"pieceName\":\"tree\"}],\"stationInfos\":[],\"wagonInfos\":[]}");
        // The doubled braces are literal braces in the interpolated string. The creation time is
        // set to noon UTC on the given day.
        File.WriteAllText(Path.Combine(levels, id + ".json"), $"{{\"username\":\"ann\",\"created_at\":\"{date}T12:00:00Z\",\"downloads\":{downloads}}}");
    }

    /// Points the game at a free port, starts the stand-in there when up, opens "World".
    void open(bool up = true, int pageSize = 10) {
        // Port 0 lets the OS choose a free port. The listener is stopped right away so the server
        // can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("LEVEL_SERVER_URL", "http://127.0.0.1:" + port);
        if (up) {
            // The server's path comes from a LevelServer assembly metadata entry; First throws if
            // the test assembly lacks it.
            string dll = typeof(OnlineTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "LevelServer").Value;
            // Arguments, in order: server path, levels folder, port and page size.
            var start = new ProcessStartInfo("dotnet") { ArgumentList = { dll, levels, port.ToString(), pageSize.ToString() } };
            // Double underscores map to the Logging:LogLevel:Default setting in .NET
            // configuration, which limits server output to warnings.
            start.Environment["Logging__LogLevel__Default"] = "Warning";
            server = Process.Start(start);
            // Polls every 20 ms until a TCP connection succeeds. The exception filter swallows
            // refusals only for the first 30 seconds; after that the SocketException propagates
            // and fails the test.
            for (var clock = Stopwatch.StartNew(); ; Thread.Sleep(20)) {
                try { new TcpClient("127.0.0.1", port).Dispose(); break; } catch (SocketException) when (clock.Elapsed.TotalSeconds < 30) { }
            }
        }
        loadAndRun("World", 5);
    }

    /// <summary>
    /// t[11..] drops the 11-character "EntryName: " prefix.
    /// </summary>
    static string[] names() { return EngineHost.texts().Where(t => t.StartsWith("EntryName: ")).Select(t => t[11..]).ToArray(); }
    static GameObject find(string name) { return GameObject.Find(name); }
    static string text(string name) { return find(name).GetComponent<Text>().text; }
    static void press(string name) { find(name).GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void browseListsPagesSortsAndSearches() {
        // A page size of 1 puts one level on each page, so paging shows up entry by entry. Beta
        // comes first: it has the most downloads, 30, and the newest creation time.
        open(pageSize: 1);
        Assert.Equal(new[] { "Beta Junction" }, names());
        Assert.Equal("Beta Junction", text("DetailName"));
        // Formatting a DateTime makes the expectation follow the current culture's month names.
        Assert.Equal(new DateTime(2025, 1, 15).ToString("d MMM yyyy"), text("EntryDate"));
        Assert.Equal("30", text("EntryDownloads"));
        // At the bottom each page loads the next, up to the last (the stand-in answers 404 past it).
        EngineHost.call("ListPanel", "scroll", "0");
        EngineHost.frames(5);
        Assert.Equal(new[] { "Beta Junction", "Alpha Loop", "Gamma Yard" }, names());
        Assert.Null(find("ErrorText"));

        // Set before re-sorting so the rebuilt entries show it: Alpha's entry gets the two-star
        // sprite, and Gamma's, with no rating, hides its stars.
        data.setOnlineRating("alpha", Rating.twoStars);
        EngineHost.click("NameHeader");
        EngineHost.frames(5);
        Assert.Equal(new[] { "Alpha Loop", "Beta Junction", "Gamma Yard" }, names());
        Image[] stars = GameObject.FindObjectsOfType<Image>().Where(i => i.name == "EntryStars").ToArray();
        Assert.Equal("stars 2", stars[0].sprite.name);
        Assert.False(stars[2].enabled);
        // The first NameHeader click sorts A to Z and turns the arrow to 180 degrees, checked to
        // one decimal place. A second click reverses the order.
        Assert.Equal(180, find("NameArrow").transform.eulerAngles.z, 1);
        EngineHost.click("NameHeader");
        EngineHost.frames(5);
        Assert.Equal(new[] { "Gamma Yard", "Beta Junction", "Alpha Loop" }, names());
        EngineHost.click("DateHeader");
        EngineHost.frames(5);
        Assert.Equal(new[] { "Beta Junction", "Alpha Loop", "Gamma Yard" }, names());

        // Lowercase "gam" finds "Gamma Yard", so the search ignores case.
        EngineHost.call("World", "searchFieldEdited", "gam");
        EngineHost.frames(3);
        Assert.Equal(new[] { "Gamma Yard" }, names());
    }

    [Fact]
    public void aNewListSelectsItsFirstLevelForPlay() {
        open();
        // A search that finds nothing leaves nothing selected: no details, and Play does nothing.
        EngineHost.call("World", "searchFieldEdited", "zzz");
        EngineHost.frames(3);
        Assert.Null(find("DetailName"));
        press("Play");
        EngineHost.call("World", "searchFieldEdited", "gam");
        EngineHost.frames(3);
        Assert.Equal("Gamma Yard", text("DetailName"));
        // With Gamma selected by the search, Play stores its id for the editor within five frames.
        press("Play");
        EngineHost.frames(5);
        Assert.Equal("gamma", EditorController.onlineLevelId);
    }

    [Fact]
    public void aSortStopsThePageLoadingAndListsOnlyTheNewOrder() {
        open(pageSize: 1);
        // No frames run after the scroll, so the next page's request is still open when NameHeader
        // is clicked.
        EngineHost.call("ListPanel", "scroll", "0");
        // Page 2 is in, page 3 loading.
        Assert.Equal(2, names().Length);
        Assert.NotNull(find("LoadingSpinner"));
        EngineHost.click("NameHeader");
        EngineHost.frames(5);
        // Only the three levels in the new order are listed; nothing is left over from the
        // interrupted paging.
        Assert.Equal(new[] { "Alpha Loop", "Beta Junction", "Gamma Yard" }, names());
    }

    [Fact]
    public void detailsShowTheSelectedLevelAndItsThumbnail() {
        open();
        // Beta is selected first; its author and download count are filled into localized format
        // strings.
        Assert.Equal(string.Format("online author name".localized(), "ann"), text("DetailAuthor"));
        Assert.Equal(string.Format("online downloads".localized(), "30"), text("DetailDownloads"));
        Assert.Equal("12", text("DetailPassengers"));
        // The 90-second time limit shows as 90S.
        Assert.Equal("90S", text("DetailTimeLimit"));
        Assert.Equal("level editor not author completed".localized(), text("DetailAuthorCompletion"));
        // Beta was written with completedByAuthor false, which gives red text and the
        // not-completed sprite.
        Assert.Equal(Color.red, find("DetailAuthorCompletion").GetComponent<Text>().color);
        Assert.Equal("author not completed", find("AuthorCompletionImage").GetComponent<Image>().sprite.name);
        // The sprite takes its size from beta.png's header.
        Assert.Equal(new Vector2(256, 128), find("Thumbnail").GetComponent<Image>().sprite.rect.size);
        Assert.Null(find("ThumbnailSpinner"));

        // The second entry in the default order is Alpha, the level written as author-completed.
        GameObject.FindObjectsOfType<World.LevelListEntryUI>()[1].button.onClick.Invoke();
        Assert.Equal("Alpha Loop", text("DetailName"));
        Assert.Equal("level editor author completed".localized(), text("DetailAuthorCompletion"));
        Assert.Equal(Color.green, find("DetailAuthorCompletion").GetComponent<Text>().color);
        // Alpha has no thumbnail: the placeholder shows and the spinner goes.
        Assert.Equal("thumbnail placeholder", find("Thumbnail").GetComponent<Image>().sprite.name);
        Assert.Null(find("ThumbnailSpinner"));
    }

    [Fact]
    public void errorsSayWhatWentWrongAndBackCloses() {
        // No server listens on the chosen port, so the list request fails.
        open(up: false);
        Assert.Equal("online error get levels failed".localized(), text("ErrorText"));
        EngineHost.click("ErrorBack");
        EngineHost.seconds(1.1f);
        Assert.Null(find("ErrorText"));

        open();
        // Each case writes a status code into the levels folder and expects two localized lines.
        // 500 and 501 get their own code with the "try again" hint, and 403 gets its own code with
        // the other hint. 418 has no key of its own and gets the "generic " key, trailing space
        // included.
        foreach (var (status, first, second) in new[] { (500, "500", "try again"), (501, "501", "try again"), (403, "403", "check steam"), (418, "generic ", "check steam") }) {
            File.WriteAllText(Path.Combine(levels, "status"), status.ToString());
            EngineHost.call("World", "refresh");
            // One step is enough for the refreshed request's error to appear.
            EngineHost.step();
            Assert.Equal(("online error " + first).localized() + "\n" + ("online error " + second).localized(), text("ErrorText"));
            EngineHost.click("ErrorBack");
            // Waiting just over a second lets the error panel close before the next case.
            EngineHost.seconds(1.1f);
        }
    }

    [Fact]
    public void playDownloadsAndPlaysTheLevelOnline() {
        open();
        // Selects Alpha, whose download count starts at 7.
        GameObject.FindObjectsOfType<World.LevelListEntryUI>()[1].button.onClick.Invoke();
        press("Play");
        // A header press while the level downloads does nothing.
        press("NameHeader");
        Assert.Null(find("NameArrow"));
        EngineHost.frames(5);
        Assert.Equal("Level editor", EngineHost.activeScene);
        // Downloading unlocks the online_level_downloaded achievement and raises Alpha's count
        // from 7 to 8 in its .json file.
        Assert.Contains("online_level_downloaded", data.steam.client.Achievements.Unlocked);
        Assert.Contains("\"downloads\":8", File.ReadAllText(Path.Combine(levels, "alpha.json")));

        // It plays at once, unsaved, keeps the best rating and counts passengers online.
        EngineHost.frames(2);
        Assert.Contains("LevelName: Alpha Loop", EngineHost.texts());
        var control = GameObject.FindObjectOfType<LevelController>();
        // Two stars, then a retry, then one star: the stored online rating keeps the better two.
        control.didTransportPassengers(4);
        control.winLevel(Rating.twoStars);
        EngineHost.click("Retry");
        GameObject.FindObjectOfType<LevelController>().winLevel(Rating.oneStar);
        EngineHost.step();
        Assert.Equal(Rating.twoStars, data.getOnlineRating("alpha"));
        // Playing online writes no .conduct file anywhere in the save folder.
        Assert.Empty(Directory.GetFiles(steamFolder, "*.conduct", SearchOption.AllDirectories));
        // Return shows the browser sprite. It leads back to World with Alpha still selected and
        // its 4 transported passengers in the total.
        Assert.Equal("World browser", find("Return").GetComponent<Image>().sprite.name);
        EngineHost.click("Return");
        EngineHost.frames(5);
        Assert.Equal("Alpha Loop", text("DetailName"));
        Assert.Equal(string.Format("online passenger transported total".localized(), 4), text("PassengersTotal"));
    }

    [Fact]
    public void listWidthFollowsTheScreenWithinMinAndMax() {
        open(up: false);
        LayoutElement element = find("ListPanel").GetComponent<LayoutElement>();
        Assert.Equal(640, element.preferredWidth);
        // The expectations fit half the screen width clamped to 400 to 800. 1920 gives 960, cut to
        // 800; 640 gives 320, raised to 400; 1280 gives 640.
        foreach (var (width, expected) in new[] { (1920, 800), (640, 400), (1280, 640) }) {
            EngineHost.setScreen(width, 720);
            EngineHost.step();
            Assert.Equal(expected, element.preferredWidth);
        }
    }

    /// <summary>
    /// The class lists IDisposable again, so xUnit's Dispose call maps to this method, which hides
    /// the base one and calls it itself. Kill(true) ends the server and any child processes, and
    /// waiting for exit frees the folder before it is deleted. The editor's online fields and the
    /// browser's preselectedLevelId are static and would otherwise carry into the next test. The
    /// latter is reached by reflection in the game assembly.
    /// </summary>
    public new void Dispose() {
        server?.Kill(true);
        server?.WaitForExit();
        EditorController.playOnlineLevelMode = false;
        EditorController.onlineLevelJson = EditorController.onlineLevelId = null;
        Type.GetType("World.LevelBrowserUI, Assembly-CSharp").GetField("preselectedLevelId").SetValue(null, null);
        base.Dispose();
        Directory.Delete(levels, true);
    }
}
