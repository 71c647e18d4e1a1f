/*
 * Maps the error code the device reported for a SIM operation to the result type the SIM dialogs
 * act on. Four codes have their own result, and every other code becomes SIMOperationError.
 */
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The result type of a SIM operation by the error the device reported.
    /// </summary>
    internal static class SimOperationResult
    {
        public static SimOperationResultType FromError(CM_ERROR errorId)
        {
            switch (errorId)
            {
                case CM_ERROR.CM_ERROR_SUCCESS:
                    return SimOperationResultType.OperationSucceeded;
                case CM_ERROR.CM_ERROR_INCORRECT_PIN:
                    return SimOperationResultType.IncorrectPIN;
                case CM_ERROR.CM_ERROR_INCORRECT_PUK:
                    return SimOperationResultType.IncorrectPUK;
                // UnlockSimViewModel treats PUKRequired as having no PIN tries left.
                case CM_ERROR.CM_ERROR_PUK_REQUIRED:
                    return SimOperationResultType.PUKRequired;
                // Any other code counts as a general failure. The dialog then shows the error and
                // reads the tries left.
                default:
                    return SimOperationResultType.SIMOperationError;
            }
        }
    }
}
