using AutoMapper;
using System.Collections.Generic;

namespace ZenreVex.Core.DbModel
{
    /// <summary>
    /// Holds the mapper and async SQLite connection; both must be assigned before any settings call
    /// or these methods throw.
    /// </summary>
    public class DbContextBase
    {
        public static DbContextBase uniqueInstance;


        public MapperConfiguration configuration;
        public IMapper mapper;
        public SQLite.SQLiteAsyncConnection _db;



        /// <summary>
        /// 用户修改/使用时保存
        /// </summary>
        public virtual bool ReSaveSystemSettingsInfo(SystemSettings data)
        {
            // Settings live in a single row keyed 0, so the id is forced before every save.
            data.settingsId = 0;
            SystemSettings_DTO dto = mapper.Map<SystemSettings_DTO>(data);
            // Blocks on the async call; calling this from a thread the connection needs can
            // deadlock. The first save inserts row 0, later saves replace it.
            var t = _db.InsertOrReplaceAsync(dto);
            t.Wait();
            return t.Result > 0;
        }

        /// <summary>
        /// 启动时获取
        /// </summary>
        public virtual SystemSettings GetSystemSettingsInfo()
        {
            // Reads the single settings row; with no row, defaults from SystemSettings are
            // returned.
            string sql = "SELECT * from SystemSettings_DTO where settingsId = '0';";
            var t_dbData = _db.QueryAsync<SystemSettings>(sql);
            t_dbData.Wait();
            List<SystemSettings> result_dbData = t_dbData.Result;
            if (result_dbData.Count == 0)
            {
                return new SystemSettings();
            }
            else
            {
                return mapper.Map<SystemSettings>(result_dbData[0]);
            }
        }
    }
}
