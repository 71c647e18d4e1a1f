/*
 * Defines the internal GPS states; IDLE is fixed at 0, so ACQUIRING and TRACKING are 1 and 2.
 */
using System.Windows;
using PelsaTor.Business.Controllers;


namespace PelsaTor.UI.ViewModel
{
    internal enum GPS_STATE { IDLE = 0, ACQUIRING, TRACKING }

}
