/*
 * An empty view model that derives from Horizontal_ViewModelBase and adds no state or logic.
 */
using SkiaSharp;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Extensions;
using RalraRia.Model;

namespace RalraRia.ViewModel.Swim
{
    public class RTChartViewModel : Horizontal_ViewModelBase
    {
        public RTChartViewModel()
        {

        }

    }
}
