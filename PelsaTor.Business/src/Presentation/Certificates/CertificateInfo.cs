/*
 * Wraps an X509Certificate2 and computes its display fields once, in the constructor: the subject
 * simple name, the expiry text, the issuer simple name, the hash string and the issuer's common
 * name. ToString and CompareTo both use the subject name, so lists show and sort certificates by
 * it. AlternativeSubjectName is computed on each read.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PelsaTor.Presentation.Certificates
{
    public class CertificateInfo : IComparable
    {
        private readonly X509Certificate2 _certificate;
        private readonly string _date;
        private readonly string _issuedBy;
        private readonly string _name;
        private readonly string _commonName;
        private readonly string _hashString;

        public CertificateInfo(X509Certificate2 p_certificate)
        {
            _name = p_certificate.GetNameInfo(X509NameType.SimpleName, false);
            // Under the Arabic setting, the thread culture is switched to en-US to parse the
            // expiry text. The date is clamped to the original culture calendar's largest
            // supported date, the culture is restored, and the result is formatted with it.
            if (PelsaTor.Common.SystemInfo.IsArabic)
            {
                var currentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                DateTime result = DateTime.Parse(p_certificate.GetExpirationDateString());
                if (result > currentUICulture.Calendar.MaxSupportedDateTime)
                    result = currentUICulture.Calendar.MaxSupportedDateTime;
                System.Threading.Thread.CurrentThread.CurrentCulture = currentUICulture;
                _date = result.ToString();
            }
            else
            {
                _date = p_certificate.GetExpirationDateString();
            }

            _issuedBy = p_certificate.GetNameInfo(X509NameType.SimpleName, true);
            _certificate = p_certificate;
            _hashString = _certificate.GetCertHashString();
            // Format(true) puts each issuer component on its own line. The common name is the text
            // between the first "CN=" and the next CRLF; for "C=US\r\nCN=Root CA\r\n" it is "Root
            // CA". If no CRLF follows, Substring throws and the catch stores an empty string.
            string issuerName = _certificate.IssuerName.Format(true);
            string delimString = "CN=";
            if (!issuerName.Contains(delimString))
            {
                _commonName = _certificate.FriendlyName;
            }
            else
            {
                try
                {
                    _commonName = (issuerName.Substring(issuerName.IndexOf(delimString))
                        ).Substring(delimString.Length).Substring(0,
                                                                  ((issuerName.Substring(issuerName.IndexOf(delimString))
                                                                    ).Substring(delimString.Length)).IndexOf("\r\n"));
                }
                catch
                {
                    _commonName = String.Empty;
                }
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Expiry
        {
            get { return _date; }
        }

        public string IssuedBy
        {
            get { return _issuedBy; }
        }

        public X509Certificate2 Certificate
        {
            get { return _certificate; }
        }

        public string CommonName
        {
            get { return _commonName; }
        }

        public String AlternativeSubjectName
        {
            get
            {
                X509Extension ext = _certificate.Extensions["2.5.29.17"];
                if (ext != null)
                {
                    AsnEncodedData asndata = new AsnEncodedData(ext.Oid, ext.RawData);
                    string[] fields = asndata.Format(true).Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string field in fields)
                    {
                        if (field.Contains("="))
                        {
                            int technologyIndex = field.IndexOf('=') + 1;
                            string imsi = field.Substring(technologyIndex, field.Length - technologyIndex);
                            return imsi;
                        }
                    }
                }
                return String.Empty;
            }
        }

        public String HashString
        {
            get { return _hashString; }
        }

        #region Overrides

        public override string ToString()
        {
            return _name;
        }

        public int CompareTo(object obj)
        {
            // Compares the subject name with obj.ToString() under the current culture; a null obj
            // throws NullReferenceException.
            return _name.CompareTo(obj.ToString());
        }

        #endregion
    }
}
