namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 产品系列
    /// </summary>
    public  enum Enum_Product_Type
    {
        /// <summary>
        /// Swim
        /// </summary> 
        swim_2Motor = 2,

    }
}
