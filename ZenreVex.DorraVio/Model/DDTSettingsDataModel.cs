/*
 * Holds a set of device settings as observable byte and ushort values, each paired with a bool
 * _Enable flag that marks whether that value takes effect. The toolkit generates public properties
 * such as MId and MId_Enable from the private fields. Copy pushes only the enabled values onto
 * another instance and leaves the rest of the target untouched. ToString lists only the enabled
 * values.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenreVex.DorraVio.Model
{
    public partial class DDTSettingsDataModel : ObservableObject
    {
        /// <summary>
        /// ID 编号
        /// </summary>
        [ObservableProperty]
        private byte mId;

        /// <summary>
        /// 主体工作模式
        /// </summary>
        [ObservableProperty]
        private byte type = 100;

        /// <summary>
        /// 工作方式
        /// </summary>
        [ObservableProperty]
        private byte mcMode = 100;

        /// <summary>
        /// 回收力
        /// </summary>
        [ObservableProperty]
        private ushort retrievalForce = 4;

        /// <summary>
        /// 牵拉力
        /// </summary>
        [ObservableProperty]
        private ushort pullForce = 4;

        /// <summary>
        /// 等速比例
        /// </summary>
        [ObservableProperty]
        private byte isokinetic;

        /// <summary>
        /// 归零位置
        /// </summary>
        [ObservableProperty]
        private byte originPos;

        /// <summary>
        /// Applied by Copy and printed only when BirdPos_Enable is set; ToString labels it
        /// ResetPullNum.
        /// </summary>
        [ObservableProperty]
        private byte birdPos;

        /// <summary>
        /// 弹性比例
        /// </summary>
        [ObservableProperty]
        private byte elasticRatio;

        /// <summary>
        /// Applied by Copy and printed only when ResetPullCount_Enable is true.
        /// </summary>
        [ObservableProperty]
        private byte resetPullCount;

        /// <summary>
        /// Every _Enable flag defaults to false, so on a fresh instance Copy changes nothing and
        /// ToString prints only its header.
        /// </summary>
        [ObservableProperty]
        private bool mId_Enable;

        [ObservableProperty]
        private bool type_Enable;

        [ObservableProperty]
        private bool mcMode_Enable;

        [ObservableProperty]
        private bool retrievalForce_Enable;

        [ObservableProperty]
        private bool pullForce_Enable;

        /// <summary>
        /// Gates Isokinetic.
        /// </summary>
        [ObservableProperty]
        private bool isokinetic_Enable;

        /// <summary>
        /// Gates OriginPos.
        /// </summary>
        [ObservableProperty]
        private bool originPos_Enable;

        [ObservableProperty]
        private bool birdPos_Enable;

        [ObservableProperty]
        private bool elasticRatio_Enable;

        [ObservableProperty]
        private bool resetPullCount_Enable;

        /// <summary>
        /// Copies this instance's enabled values into data, from this object to the argument.
        /// Example: with only PullForce_Enable true and PullForce 20, data.PullForce becomes 20 and
        /// every other property of data keeps its value. The target's own _Enable flags are not
        /// changed. A null data throws only when at least one flag is set, because only then is it
        /// dereferenced.
        /// </summary>
        public void Copy(DDTSettingsDataModel data)
        {
            if (MId_Enable)
            {
                data.MId = MId;
            }
            if (Type_Enable)
            {
                data.Type = Type;
            }
            if (McMode_Enable)
            {
                data.McMode = McMode;
            }
            if (RetrievalForce_Enable)
            {
                data.RetrievalForce = RetrievalForce;
            }
            if (PullForce_Enable)
            {
                data.PullForce = PullForce;
            }
            if (Isokinetic_Enable)
            {
                data.Isokinetic = Isokinetic;
            }
            if (OriginPos_Enable)
            {
                data.OriginPos = OriginPos;
            }
            if (BirdPos_Enable)
            {
                data.BirdPos = BirdPos;
            }
            if (ElasticRatio_Enable)
            {
                data.ElasticRatio = ElasticRatio;
            }
            if (ResetPullCount_Enable)
            {
                data.ResetPullCount = ResetPullCount;
            }
        }

        /// <summary>
        /// Builds multi-line text: a header, then one Name:value line per enabled setting. Several
        /// labels differ from the property names: Isokinetic prints as IsoRadio, OriginPos as
        /// Reserved, BirdPos as ResetPullNum, ElasticRatio as EleasRadio.
        /// </summary>
        public override string ToString()
        {
            return Environment.NewLine + "设置生效值：" + Environment.NewLine +
                (MId_Enable ? $"MId:{this.MId}{Environment.NewLine}" : "") +
                (Type_Enable ? $"Type:{this.Type}{Environment.NewLine}" : "") +
                (McMode_Enable ? $"McMode:{this.McMode}{Environment.NewLine}" : "") +
                (RetrievalForce_Enable ? $"RetrievalForce:{this.RetrievalForce}{Environment.NewLine}" : "") +
                (PullForce_Enable ? $"PullForce:{this.PullForce}{Environment.NewLine}" : "") +
                (Isokinetic_Enable ? $"IsoRadio:{this.Isokinetic}{Environment.NewLine}" : "") +
                (OriginPos_Enable ? $"Reserved:{this.OriginPos}{Environment.NewLine}" : "") +
                (BirdPos_Enable ? $"ResetPullNum:{this.BirdPos}{Environment.NewLine}" : "") +
                (ElasticRatio_Enable ? $"EleasRadio:{this.ElasticRatio}{Environment.NewLine}" : "") +
                (ResetPullCount_Enable ? $"ResetPullCount:{this.ResetPullCount}{Environment.NewLine}" : "");
        }

    }
}
