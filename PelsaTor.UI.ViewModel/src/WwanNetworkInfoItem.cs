using System.Text;

using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Helper class for handling GSV ProviderList
    /// </summary>
    public class WwanNetworkInfoItem
    {
        /// <summary>
        /// Provider object (UI data)
        /// </summary>             
        public WwanNetworkInfo Data { get; private set; }

        /// <summary>
        /// Built once in the constructor, so a later change to Data.Forbidden does not update the
        /// displayed text.
        /// </summary>
        private string _text;

        /// <summary>Initializes a new instance of the WwanNetworkInfoItem class</summary>
        /// <param name="_wwanNetworkInfo">network info object</param>
        public WwanNetworkInfoItem(WwanNetworkInfo _wwanNetworkInfo)
        {
            Data = _wwanNetworkInfo;
            _text = Data.NetworkName;
            if (Data.Forbidden)
                _text += ' ' + SR_VM.GetString("Forbidden");
        }

        /// <summary>
        /// Displaying Provider name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _text;
        }

        /// <summary>
        /// Get Forbidden
        /// </summary>
        public bool Forbidden
        {
            get
            {
                return Data.Forbidden;
            }
        }
    }
}
