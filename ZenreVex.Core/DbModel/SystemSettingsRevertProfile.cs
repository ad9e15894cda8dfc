/*
 * AutoMapper profile for the reverse direction, turning a stored settings DTO back into the
 * observable settings model.
 */
using AutoMapper;

namespace ZenreVex.Core.DbModel
{
    public class SystemSettingsRevertProfile : Profile
    {

        /// <summary>
        /// 系统设置映射
        /// </summary>
        public SystemSettingsRevertProfile()
        {
            CreateMap<SystemSettings_DTO, SystemSettings>();
        }
    }
}
