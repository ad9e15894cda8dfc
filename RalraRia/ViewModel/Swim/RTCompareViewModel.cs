/*
 * Empty view model: everything it offers comes from Horizontal_ViewModelBase.
 */
using RalraRia.Messenger;
using RalraRia.Model;

namespace RalraRia.ViewModel.Swim
{
    public class RTCompareViewModel : Horizontal_ViewModelBase
    {
        public RTCompareViewModel()
        {


        }


    }
}
