/*
 * Stores training histories in a local SQLite file through one shared instance, waiting on each
 * sqlite-net task so every method returns synchronously. Saving splits a history's point data into
 * several rows under one guid, so counting, deleting and trimming work on distinct guids, and the
 * detail query joins the chunks again. Each save ends by dropping the histories with the oldest
 * start times beyond a given maximum.
 */
using AutoMapper;
using ZenreVex.Core.DbModel;
using ZenreVex.DorraVio.Model.DB;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenreVex.DorraVio.MotorModel.DB
{
    public class HC_DbContext : DbContextBase
    {
        private static string _dbFilePath;
        private HC_DbContext(string dbFilePath)
        {
            _dbFilePath = dbFilePath;
            // The second argument makes sqlite-net store DateTime values as ticks.
            _db = new SQLiteAsyncConnection(dbFilePath,true);
            // Tables are created synchronously, so the instance is ready for queries as soon as
            // the constructor returns.
            _db.CreateTableAsync<HC_TrainingHistory_DTO>().Wait();
            _db.CreateTableAsync<SystemSettings_DTO>().Wait();

            configuration = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<HC_TrainingHistoryProfile>();
                cfg.AddProfile<TrainingHistoryRevertProfile>();
                cfg.AddProfile<SystemSettingsProfile>();
                cfg.AddProfile<SystemSettingsRevertProfile>();
            });
            mapper = configuration.CreateMapper();
        }
        public static HC_DbContext GetInstance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new HC_DbContext(AppDomain.CurrentDomain.BaseDirectory + "HC_Swim.DB");
            }
            return (HC_DbContext)uniqueInstance;
        }
        public int GetHistoryCount(int userId)
        {
            Task<int> task = _db.ExecuteScalarAsync<int>($"select count( DISTINCT guid) from TrainingHistory_DTO where userId = '{userId}';");
            task.Wait();
            return task.Result;
        }
        public int GetHistoryCount()
        {
            Task<int> task = _db.ExecuteScalarAsync<int>("select count( DISTINCT guid) from TrainingHistory_DTO ;");
            task.Wait();
            return task.Result;
        }
        public void SaveTrainingHistoryAsync(HC_TrainingHistory history, int maxLength)
        {
            // Point data is saved in 30000-character rows: 65000 characters give loopDatacount 2
            // and rows of 30000, 30000 and 5000 with index 0, 1 and 2. Exactly 60000 characters
            // also give a third, empty row.
            int loopDatacount = history.pointData.Length / 30000;
            string realTimeData = history.pointData;
            int length = history.pointData.Length; //总长
            int currLength = 0;//当前长度
            // One mapped row object is reused for every chunk; only pointData and index change
            // between inserts, so all chunks share the guid and summary fields.
            HC_TrainingHistory_DTO data = mapper.Map<HC_TrainingHistory_DTO>(history);
            for (int i = 0; i <= loopDatacount; i++)
            {
                currLength = length > 30000 ? 30000 : length;
                data.pointData = realTimeData.Substring(i * 30000, currLength);
                data.index = i;
                length = length - currLength;
                _db.InsertAsync(data).Wait();
            }
            CheckMaxHistoryLength(maxLength);
        }

        public HC_TrainingHistory GetHistoryDetail(string guid, int userId)
        {
            // GROUP_CONCAT with an empty separator joins every chunk row of the guid into one
            // pointData string; the other columns come from one of those rows.
            Task<List<HC_TrainingHistory_DTO>> task = _db.QueryAsync<HC_TrainingHistory_DTO>("SELECT trainingID,guid,timecount,modeName,startTrainingTime," +
               "stopTrainingTime,groupCount,pullCount,maxPower,maxSpeed,GROUP_CONCAT(pointData,'') as pointData " +
               "FROM TrainingHistory_DTO Where guid = ? and userid = ?;", guid, userId);

            task.Wait();
            List<HC_TrainingHistory_DTO> dTO_TrainingHistorys = task.Result;
            if (dTO_TrainingHistorys.Count <= 0) { return new HC_TrainingHistory(); }
         
            return mapper.Map<HC_TrainingHistory>(dTO_TrainingHistorys[0]);
        }

        public int DeleteRecord(string guid)
        {
            // Removes every chunk row of the history; the result counts rows, so a three-chunk
            // history returns 3.
            Task<int> r = _db.ExecuteAsync("Delete from TrainingHistory_DTO Where guid = ?;", guid);
            r.Wait();
            return r.Result;
        }

        private void CheckMaxHistoryLength(int maxLength)
        {
            int currLength = GetHistoryCount();
            if (currLength <= maxLength) { return; }
            // Skips the newest maxLength guids and takes the rest: with 12 histories and a limit
            // of 10 the query is LIMIT 2 OFFSET 10, which selects the two oldest.
            Task<List<HC_TrainingHistory_DTO>> task =
                                _db.QueryAsync<HC_TrainingHistory_DTO>("SELECT DISTINCT guid " +
                                $"FROM TrainingHistory_DTO Order by startTrainingTime Desc LIMIT {currLength - maxLength} OFFSET {maxLength};");

            task.Wait();
            foreach (HC_TrainingHistory_DTO item in task.Result)
            {
                DeleteRecord(item.guid.ToString());
            }
        }
        public List<HC_TrainingHistory> GetHistorySummaryDataAsync(int queryCount,int queryOffset)
        {
            // Pages summaries newest first; an empty page returns null, unlike GetHistoryDetail.
            Task<List<HC_TrainingHistory_DTO>> task =
                _db.QueryAsync<HC_TrainingHistory_DTO>("SELECT DISTINCT guid,modeName,startTrainingTime,groupCount,pullCount,maxPower,timeCount " +
                $"FROM TrainingHistory_DTO Order by startTrainingTime Desc LIMIT {queryCount} OFFSET {queryOffset};");

            task.Wait();
            List<HC_TrainingHistory_DTO> dTO_TrainingHistorys = task.Result;
            if (dTO_TrainingHistorys.Count <= 0) { return null; }
            return mapper.Map<List<HC_TrainingHistory>>(dTO_TrainingHistorys);
        }
     }
}
