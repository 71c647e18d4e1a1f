namespace PelsaTor.Presentation
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable, XmlRoot("hardwaresettings"), DebuggerStepThrough]
    [SMGenerator(ClassMethods=ClassMethods.Parse|ClassMethods.Format)]
    public class HardwareSettings : ParamClass
    {
	/// <summary>
	/// Description of whether there is a hardware switch
	/// </summary>
	[XmlElement("hardwareswitchpresent")]
        public bool HardwareSwitchPresent;

	/// <summary>
	/// Description of the hardware switch state
	/// </summary>
	[XmlElement("hardwareswitch")]
        public bool HardwareSwitch;

	/// <summary>
	/// Radio type
	/// </summary>
        [XmlElement("radiotype")]
        public RadioType RadioType;

/// <summary>
/// Checks to see if the device radio is on
/// </summary>
/// <param name="deviceRadioType">the device type that is to be queried</param>
/// <returns>true if the is no switch or if there is a switch and it is on. false for the inverse</returns>
		public bool IsDeviceRadioSwitchOn(RadioType deviceRadioType)
		{
			// Reports on unless a switch is present, the queried type shares a bit with RadioType,
			// and the switch is off. If RadioType has no bit in common with deviceRadioType, the
			// result is true even with the switch off.
			return (!this.HardwareSwitchPresent || (this.RadioType & deviceRadioType) == 0 || this.HardwareSwitch);
		}
    }
}
