/*
 * Defines the possible outcomes of a SIM PIN or PUK operation, including the case where a PUK
 * becomes required, and the kinds of operation, with NA as the first value.
 */
using System.Security;
using System.Security.Permissions;
using System.Windows;
using hp.BRANEREX.UI.Controls;
using PelsaTor.Resources.WPF;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    public enum SimOperationResultType
    {
        OperationSucceeded,
        IncorrectPIN,
        IncorrectPUK,
        PUKRequired,
        SIMOperationError,
    }

    public enum SimOperationType
    {
        NA,
        TogglePinEnabled,
        ChangePIN,
        UnlockSIM,
        UnblockPIN,
    }
}
