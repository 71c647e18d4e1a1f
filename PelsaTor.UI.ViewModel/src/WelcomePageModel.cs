using System;
using System.Text;
using hp.BRANEREX.UI.ViewModel;
using PelsaTor.UI.Models;
using PelsaTor.Common;
using PelsaTor.Resources.WPF;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Implements the welcome page logic.
    /// </summary>
    public class WelcomePageModel : WizardPageModelBase
    {
        readonly IWWanActivationModel model;
        private const int verboseMessageTraceLevel = (int)VerbosityType.Verbose_3;

        bool remindLater;

        ProviderSelectionPageModel providerSelectionPageModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomePageModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public WelcomePageModel(IWWanActivationModel model)
            : base(SR.GetString("WelcomePage_Instruction"))
        {
            this.model = model;
        }

        public override void Start()
        {
            base.Start();
            // Set the reminder interval to 2 days.
            model.SetReminder(TimeSpan.FromDays(2));

            // Decides the first activation page now, so Next works without going through
            // RemindLater.
            providerSelectionPageModel = new ProviderSelectionPageModel(model);
            NextAction = NextActionType.ShowNextPage;
            WizardPageModelBase nextPage = null;
            providerSelectionPageModel.Start();
            ProviderSelectionPageModel.SelectActivationPage(model, out nextPage);
            NextPage = nextPage;
        }
        public override bool Validate()
        {
            string tempLoggerString = this.GetType().Name + ".Validate: ";
            bool isValid = false;
            isValid = !providerSelectionPageModel.IsDeviceAndDataNotReady();
            SMTraceUtility.Info(verboseMessageTraceLevel, tempLoggerString + "res = " + isValid);
            return isValid;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to remind later.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if remind later; otherwise, <c>false</c>.
        /// </value>
        public bool RemindLater
        {
            get { return remindLater; }
            set
            {
                if (remindLater == value)
                    return;

                remindLater = value;
                if (remindLater)
                {
                    // Choosing to be reminded later ends the wizard here and has no next page.
                    NextAction = NextActionType.End;
                    NextPage = null;
                    // Set the reminder interval to 30 days.
                    model.SetReminder(TimeSpan.FromDays(30));
                }
                else
                {
                    // Set back the reminder interval to 2 days to catch possible events earlier.
                    NextAction = NextActionType.ShowNextPage;
                    model.SetReminder(TimeSpan.FromDays(2));
                    WizardPageModelBase nextPage = null;
                    providerSelectionPageModel.Start();
                    ProviderSelectionPageModel.SelectActivationPage(model, out nextPage);
                    NextPage = nextPage;
                }
            }
        }
    }
}
