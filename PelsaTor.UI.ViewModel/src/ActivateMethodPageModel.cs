/*
 * Drives the wizard step where the user picks how the device is activated. Start fills the caption
 * and the option visibilities from the provider's flags and radio state, picks a default method if
 * none is set, sets the activation type to Web and computes the route. Each command writes a
 * method to the shared model and recomputes the route, so NextAction and NextPage follow
 * model.ActivateMethod. The chosen method lives in the model, which is handed on to the manual
 * page.
 */
using System.Windows;
using System.Windows.Input;
using PelsaTor.Resources.WPF;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.UI.Models;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Wizard step for choosing how the device is activated. Which options are offered comes from
    /// the provider's ActivationMode flags.
    /// </summary>
    public class ActivateMethodPageModel : WizardPageModelBase
    {
        /// <summary>
        /// Holds the selected method and provider data; the next page receives this same reference.
        /// </summary>
        protected IWWanActivationModel model;
        /// <summary>
        /// Read once in the constructor, so ShowUpdatePRL checks the radio of the controller
        /// present when the page was created.
        /// </summary>
        protected WwanDeviceController _wwanDevice;

        /// <summary>
        /// Both captions are looked up once per instance; CustomizeUpdatePrlText only chooses
        /// between them.
        /// </summary>
        protected readonly string ActivationModeSelector_UpdatePRL_Telus_Text = SR_VM.GetString("ActivationModeSelector_UpdatePRL_Telus_Text");
        protected readonly string ActivationModeSelector_UpdatePRL_Text = SR_VM.GetString("ActivationModeSelector_UpdatePRL_Text");
 
        /// <summary>
        /// Created on first access through the matching command property and then reused.
        /// </summary>
        protected RelayCommand _SetManualActivationMode;
        protected RelayCommand _SetAutoActivationMode;
        protected RelayCommand _SetUpdatePrlActivationMode;

        /// <summary>
        /// Protected, so only derived pages construct it; the model must be non-null because
        /// WWanController is read here.
        /// </summary>
        protected ActivateMethodPageModel(IWWanActivationModel model) : base(PelsaTor.Resources.WPF.SR.GetString("ActivateMethodPage_Instruction"))
        {
            this.model = model;
            this._wwanDevice = model.WWanController;
        }

        /// <summary>
        /// Set during Start; as an auto-property it raises no change notice of its own.
        /// </summary>
        public string UpdatePRLCaption { get; set; }

        /// <summary>
        /// Until Start runs these hold the Visibility default, Visible.
        /// </summary>
        public Visibility OptionAutoIsEnabled { get; protected set; }
        public Visibility OptionManualIsEnabled { get; protected set; }
        public Visibility OptionUpdatePrlIsEnabled { get; protected set; }

        #region Bind Properties
        /// <summary>
        /// Read-only views of model.ActivateMethod; they change only through the commands or
        /// SetDefaultActivationMethod.
        /// </summary>
        public bool IsAutomaticallyChecked
        {
            get { return model.ActivateMethod == WWanActivateMethod.Auto; }
        }

        public bool IsManuallyChecked
        {
            get { return model.ActivateMethod == WWanActivateMethod.Manual; }
        }

        public bool IsUpdatePRLChecked
        {
            get { return model.ActivateMethod == WWanActivateMethod.UpdatePRL; }
        }

        public string PhoneNumber { get { return model.CarrierPhoneNumber; } }
        public string BetweenHours { get { return model.CarrierOperationHours; } }
        #endregion

        #region Implement Commands
        public ICommand SetManualActivationMode
        {
            get
            {
                // The ?? keeps one command instance per page, so repeated binding reads return the
                // same object.
                _SetManualActivationMode = _SetManualActivationMode ?? new RelayCommand((param) =>
                                                                                        SetActivationMethod(WWanActivateMethod.Manual));

                return _SetManualActivationMode;
            }
        }

        public ICommand SetAutoActivationMode
        {
            get
            {
                _SetAutoActivationMode = _SetAutoActivationMode ?? new RelayCommand((param) =>
                                                                                    SetActivationMethod(WWanActivateMethod.Auto));

                return _SetAutoActivationMode;
            }
        }

        public ICommand SetUpdatePrlActivationMode
        {
            get
            {
                _SetUpdatePrlActivationMode = _SetUpdatePrlActivationMode ?? new RelayCommand((param) =>
                                                                                             SetActivationMethod(WWanActivateMethod.UpdatePRL));

                return _SetUpdatePrlActivationMode;
            }
        }

        /// <summary>
        /// UpdatePRL is offered only when all of these hold: the provider shows PRL, its flags
        /// include UpdatePRL, and the radio is on.
        /// </summary>
        protected virtual bool ShowUpdatePRL
        {
            get
            {
                // Example: flags Auto|UpdatePRL with ShowPRL true but the radio off gives false,
                // so the option is collapsed.
                return (model.Provider.ShowPRL &&
                            ((model.Provider.ActivationMode & ACTIVATION_MODE.UpdatePRL) == ACTIVATION_MODE.UpdatePRL) &&
                            (_wwanDevice.RadioProperties.RadioOn));
            }
        }

        /// <summary>
        /// Every choice recomputes the wizard route, because Manual needs a further page and the
        /// other methods finish here.
        /// </summary>
        protected void SetActivationMethod(WWanActivateMethod activationMethod)
        {
            model.ActivateMethod = activationMethod;
            SetNextPageAndAction();
        }
        #endregion

        /// <summary>
        /// Options and the default method must be set before the route is chosen, because
        /// SetNextPageAndAction reads ActivateMethod.
        /// </summary>
        public override void Start()
        {
            base.Start();

            CustomizeViewModel();

            // Set on every Start, whichever method ends up selected.
            model.ActivateType = WWanActivateType.Web;
            SetNextPageAndAction();
        }

        /// <summary>
        /// Only Manual leads to another page; Auto, UpdatePRL and Unknown end the wizard with OK.
        /// </summary>
        protected void SetNextPageAndAction()
        {
            if (model.ActivateMethod == WWanActivateMethod.Manual)
            {
                NextAction = NextActionType.ShowNextPage;
                // A new manual page is built each time Manual is chosen; an earlier instance is
                // dropped.
                NextPage = new ActivateManuallyPageModel(model);
            }
            else
            {
                NextAction = NextActionType.OK;
                NextPage = null;
            }
        }

        /// <summary>
        /// Order matters: SetDefaultActivationMethod reads the option visibilities that
        /// CustomizeAvailableOptions sets.
        /// </summary>
        protected virtual void CustomizeViewModel()
        {
            CustomizeUpdatePrlText();
            
            // Must run after the caption step only for display; its results feed
            // SetDefaultActivationMethod below.
            CustomizeAvailableOptions();

            SetDefaultActivationMethod();
        }

        private void CustomizeAvailableOptions()
        {
            // Bit test on the flags: with Auto|Manual both options become Visible, and with Manual
            // alone Auto is Collapsed.
            if ((model.Provider.ActivationMode & ACTIVATION_MODE.Auto) == ACTIVATION_MODE.Auto)
            {
                OptionAutoIsEnabled = Visibility.Visible;
            }
            else
            {
                OptionAutoIsEnabled = Visibility.Collapsed;
            }
            if ((model.Provider.ActivationMode & ACTIVATION_MODE.Manual) == ACTIVATION_MODE.Manual)
            {
                OptionManualIsEnabled = Visibility.Visible;
            }
            else
            {
                OptionManualIsEnabled = Visibility.Collapsed;
            }
            // Unlike the Auto and Manual checks, this also depends on ShowPRL and the radio state.
            if(ShowUpdatePRL)
            {
                OptionUpdatePrlIsEnabled = Visibility.Visible;
            }
            else
            {
                OptionUpdatePrlIsEnabled = Visibility.Collapsed;
            }
        }

        private void CustomizeUpdatePrlText()
        {
            // Chooses the provider-specific caption; all other providers get the generic text.
            if (model.Provider.IsTelusProvider)
            {
                UpdatePRLCaption = ActivationModeSelector_UpdatePRL_Telus_Text;
            }
            else
            {
                UpdatePRLCaption = ActivationModeSelector_UpdatePRL_Text;
            }
        }

        /// <summary>
        /// A method already chosen is kept. When neither Auto nor Manual is visible, UpdatePRL is
        /// picked even if its option is hidden too.
        /// </summary>
        protected void SetDefaultActivationMethod()
        {
            // Example: flags Manual|UpdatePRL with Auto collapsed yields Manual, and
            // SetNextPageAndAction in Start then routes to the manual page.
            if (model.ActivateMethod == WWanActivateMethod.Unknown)
            {
                if (OptionAutoIsEnabled == Visibility.Visible)
                {
                    model.ActivateMethod = WWanActivateMethod.Auto;
                }
                else if (OptionManualIsEnabled == Visibility.Visible)
                {
                    model.ActivateMethod = WWanActivateMethod.Manual;
                }
                else
                {
                    model.ActivateMethod = WWanActivateMethod.UpdatePRL;
                }
            }

        }
    }
}
