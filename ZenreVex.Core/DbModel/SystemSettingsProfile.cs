/*
 * AutoMapper profile that maps the settings model to its table DTO before the single row is saved.
 */
using AutoMapper;

namespace ZenreVex.Core.DbModel
{
    public class SystemSettingsProfile : Profile
    {
        /// <summary>
        /// 系统设置映射
        /// </summary>
        public SystemSettingsProfile()
        {
            CreateMap<SystemSettings, SystemSettings_DTO>();
        }
    }
}
