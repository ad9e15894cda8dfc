/*
 * Registers AutoMapper maps in both directions between the training history model and its table
 * row, relying on matching member names; HC_DbContext adds both profiles to its mapper.
 */
using AutoMapper;
using ZenreVex.DorraVio.Model.DB;

namespace ZenreVex.DorraVio.MotorModel.DB
{
    public class HC_TrainingHistoryProfile : Profile
    {
        public HC_TrainingHistoryProfile()
        {
            CreateMap<HC_TrainingHistory, HC_TrainingHistory_DTO>();
        }
    }
    public class TrainingHistoryRevertProfile : Profile
    {
        public TrainingHistoryRevertProfile()
        {
            CreateMap<HC_TrainingHistory_DTO, HC_TrainingHistory>();
        }
    }
}
