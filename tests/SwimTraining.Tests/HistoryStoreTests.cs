/*
 * Tests for training-history and settings storage in a single shared database instance. Histories
 * are saved with a limit on kept sessions, and a long pointData is split across several rows of
 * 30000 characters. They are read back as newest-first summaries, whole details or deletions by
 * GUID. The collection stops these tests from running in parallel, and the constructor and Dispose
 * empty both tables, so each test sees only the rows it writes itself. The helpers query the
 * tables directly, so the tests can count raw chunk rows as well as the sessions the store
 * reports.
 */
using Xunit;
using ZenreVex.Core.DbModel;
using ZenreVex.Core.MotorModel;
using ZenreVex.DorraVio.Model.DB;
using ZenreVex.DorraVio.MotorModel.DB;

namespace SwimTraining.Tests;

/// <summary>
/// DisableParallelization runs this collection on its own, so no other test touches the shared
/// tables while it runs.
/// </summary>
[CollectionDefinition("HC_Swim.DB", DisableParallelization = true)]
public class HcSwimDbCollection
{
}

// HC_DbContext is a singleton on HC_Swim.DB in the test's base folder: every test starts and ends
// with empty tables.
[Collection("HC_Swim.DB")]
public sealed class HistoryStoreTests : IDisposable
{
    /// <summary>
    /// The store splits pointData into chunks of this many characters, as the chunk-length checks
    /// show.
    /// </summary>
    private const int Chunk = 30000;
    private static readonly DateTime T0 = new(2024, 5, 1, 8, 0, 0);
    /// <summary>
    /// All instances share one context, so the tables persist from test to test unless they are
    /// cleared.
    /// </summary>
    private readonly HC_DbContext _db = HC_DbContext.GetInstance();

    public HistoryStoreTests() => Clear();

    public void Dispose() => Clear();

    private void Clear()
    {
        // Wait blocks because the constructor and Dispose cannot await.
        _db._db.ExecuteAsync("DELETE FROM TrainingHistory_DTO;").Wait();
        _db._db.ExecuteAsync("DELETE FROM SystemSettings_DTO;").Wait();
    }

    private int Scalar(string sql) => _db._db.ExecuteScalarAsync<int>(sql).GetAwaiter().GetResult();

    private int RowCount() => Scalar("SELECT count(*) FROM TrainingHistory_DTO;");

    /// <summary>
    /// index is quoted because it is an SQL keyword; sorting by it gives chunk lengths in stored
    /// order.
    /// </summary>
    private List<int> ChunkLengths() => _db._db.QueryScalarsAsync<int>(
        "SELECT length(pointData) FROM TrainingHistory_DTO ORDER BY \"index\";").GetAwaiter().GetResult();

    /// <summary>
    /// minutes offsets the start time, and summaries are ordered by that start time.
    /// </summary>
    private static HC_TrainingHistory Session(int minutes, int pointLength = 10) => new()
    {
        guid = Guid.NewGuid(),
        modeName = Enum_Motor_WorkMode.M12,
        startTrainingTime = T0.AddMinutes(minutes),
        stopTrainingTime = T0.AddMinutes(minutes + 5),
        groupCount = 3,
        PullCount = 42,
        MaxPower = 123.5,
        maxSpeed = 1.5,
        TimeCount = TimeSpan.FromSeconds(300),
        // Each 30000-char chunk gets its own letter so a lost or misplaced chunk shows.
        pointData = string.Concat(Enumerable.Range(0, pointLength).Select(i => (char)('a' + i / Chunk))),
    };

    /// <summary>
    /// A page past the end returns null, so null is turned into an empty array for comparison.
    /// </summary>
    private Guid[] Page(int count, int offset) =>
        _db.GetHistorySummaryDataAsync(count, offset)?.Select(h => h.guid).ToArray() ?? Array.Empty<Guid>();

    [Fact]
    public void LongSessionIsSavedInChunksAndJoinedBackInTheDetail()
    {
        // 2 * 30000 + 5000 = 65000 characters, which gives chunks of 30000, 30000 and 5000.
        var session = Session(0, 2 * Chunk + 5000);

        // A limit of 100 drops nothing; the checks that follow rely on the save being finished
        // when the call returns.
        _db.SaveTrainingHistoryAsync(session, 100);

        // The count is of sessions, not of chunk rows.
        Assert.Equal(1, _db.GetHistoryCount());
        Assert.Equal(new[] { Chunk, Chunk, 5000 }, ChunkLengths());

        var detail = _db.GetHistoryDetail(session.guid.ToString(), 0);
        Assert.Equal(session.pointData, detail.pointData);
        Assert.Equal(session.guid, detail.guid);
        Assert.Equal(session.startTrainingTime, detail.startTrainingTime);
        Assert.Equal(session.stopTrainingTime, detail.stopTrainingTime);
        Assert.Equal(Enum_Motor_WorkMode.M12, detail.modeName);
        Assert.Equal((3, 42, 123.5, 1.5, TimeSpan.FromSeconds(300)),
            (detail.groupCount, detail.PullCount, detail.MaxPower, detail.maxSpeed, detail.TimeCount));
    }

    [Fact]
    public void SummariesListOneRowPerSessionNewestFirstByPage()
    {
        var older = Session(10);
        // Chunk + 10 characters fill two rows but still make one summary.
        var newest = Session(30, Chunk + 10); // two chunk rows, still one summary
        var oldest = Session(0);
        var middle = Session(20);
        foreach (var s in new[] { older, newest, oldest, middle })
        {
            _db.SaveTrainingHistoryAsync(s, 100);
        }

        Assert.Equal(new[] { newest.guid, middle.guid }, Page(2, 0));
        Assert.Equal(new[] { older.guid, oldest.guid }, Page(2, 2));
        // A page past the end is null, not an empty list.
        Assert.Null(_db.GetHistorySummaryDataAsync(2, 4));
        var first = _db.GetHistorySummaryDataAsync(1, 0)![0];
        Assert.Equal((newest.startTrainingTime, 42, 123.5, TimeSpan.FromSeconds(300)),
            (first.startTrainingTime, first.PullCount, first.MaxPower, first.TimeCount));
    }

    [Fact]
    public void DeleteRemovesEveryChunkOfThatSessionOnly()
    {
        var kept = Session(0);
        var gone = Session(10, Chunk + 10);
        _db.SaveTrainingHistoryAsync(kept, 100);
        _db.SaveTrainingHistoryAsync(gone, 100);

        _db.DeleteRecord(gone.guid.ToString());

        Assert.Equal(1, RowCount());
        Assert.Equal(new[] { kept.guid }, Page(10, 0));
        var missing = _db.GetHistoryDetail(gone.guid.ToString(), 0);
        // A missing session gives an empty record with Guid.Empty and null pointData instead of
        // null.
        Assert.Equal(Guid.Empty, missing.guid);
        Assert.Null(missing.pointData);
    }

    [Fact]
    public void SavingTrimsToTheNewestKeptSessions()
    {
        var s2 = Session(2);
        var s3 = Session(3, Chunk + 10);
        var s4 = Session(4);
        // Saving out of order shows that trimming keeps sessions by start time, not by the order
        // they were saved in.
        foreach (var s in new[] { s2, s4, s3 })
        {
            _db.SaveTrainingHistoryAsync(s, 3);
        }
        Assert.Equal(3, _db.GetHistoryCount());

        // The session just saved counts: an older one than all kept is dropped at once.
        _db.SaveTrainingHistoryAsync(Session(1), 3);
        Assert.Equal(new[] { s4.guid, s3.guid, s2.guid }, Page(10, 0));

        // Two sessions over the limit go together, with all their chunk rows.
        var s5 = Session(5, Chunk + 10);
        // With limit 2 and sessions s5, s4, s3, s2, both s3 and s2 are dropped, leaving 2 rows for
        // s5 and 1 for s4, so 3 rows in all.
        _db.SaveTrainingHistoryAsync(s5, 2);
        Assert.Equal(new[] { s5.guid, s4.guid }, Page(10, 0));
        Assert.Equal(3, RowCount());
    }

    [Fact]
    public void SettingsSavedThenReadGiveTheSavedValues()
    {
        // Nothing stored yet: the defaults.
        var defaults = _db.GetSystemSettingsInfo();
        Assert.Equal((50, 50, 120, false, false), (defaults.motor1_ConStartPos, defaults.motor2_ConStartPos,
            defaults.maxHistoryRecord, defaults.motor1_AutoCalib, defaults.motor2_AutoCalib));

        // First save inserts the single row, the second replaces it.
        Assert.True(_db.ReSaveSystemSettingsInfo(new SystemSettings
        {
            settingsId = 7, motor1_ConStartPos = 60, motor2_ConStartPos = 70, maxHistoryRecord = 80,
            motor1_AutoCalib = true,
        }));
        var first = _db.GetSystemSettingsInfo();
        // The settingsId of 7 reads back as 0, so the id passed in is not the one that gets
        // stored.
        Assert.Equal((0, 60, 70, 80, true, false), (first.settingsId, first.motor1_ConStartPos,
            first.motor2_ConStartPos, first.maxHistoryRecord, first.motor1_AutoCalib, first.motor2_AutoCalib));

        Assert.True(_db.ReSaveSystemSettingsInfo(new SystemSettings
        {
            motor1_ConStartPos = 61, motor2_ConStartPos = 71, maxHistoryRecord = 81, motor2_AutoCalib = true,
        }));
        var second = _db.GetSystemSettingsInfo();
        Assert.Equal((61, 71, 81, false, true), (second.motor1_ConStartPos, second.motor2_ConStartPos,
            second.maxHistoryRecord, second.motor1_AutoCalib, second.motor2_AutoCalib));
        // Both saves leave exactly one settings row.
        Assert.Equal(1, Scalar("SELECT count(*) FROM SystemSettings_DTO;"));
    }
}
