/*
 * Reads certificates from Windows certificate stores and keeps one cached, sorted list per store
 * name and location pair, so later lookups by common name or hash need no store access.
 * GetCertificateList fills or reuses the cache through GetListObject and SetListObject. Those two
 * map only the My and Root stores under CurrentUser and LocalMachine onto four fields. From My it
 * keeps certificates whose enhanced key usage includes client authentication, from Root it keeps
 * all, and in both cases only those with a non-empty common name. The two lookup methods only read
 * the cache, so GetCertificateList must run first for the same pair or they return null.
 */
namespace PelsaTor.Presentation.Certificates
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using System.Collections.Generic;
    using PelsaTor.Common;

    /// <summary>
    /// Provides a common interface to extract installed certificates.
    /// </summary>
    public class CertificatesManager
    {
        /// <summary>
        /// Created lazily on the first read of Instance; every caller then shares the same four
        /// cache fields.
        /// </summary>
        private static CertificatesManager _instance;

        /// <summary>
        /// Cache for the My store under CurrentUser, null until GetCertificateList first runs for
        /// that pair; the next three fields follow the same pattern for the other My and Root
        /// combinations.
        /// </summary>
        List<CertificateInfo> _clientCertificates_CurrentUserStoreLocation;
        List<CertificateInfo> _clientCertificates_LocalMachineStoreLocation;
        List<CertificateInfo> _serverCertificates_CurrentUserStoreLocation;
        List<CertificateInfo> _serverCertificates_LocalMachineStoreLocation;

        /// <summary>
        /// Gets the default instance of <see cref="CertificatesManager"/>.
        /// </summary>
        public static CertificatesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CertificatesManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns all installed certificate list.
        /// </summary>
        public List<CertificateInfo> GetCertificateList(StoreName storeName, StoreLocation storeLocation, Boolean refresh)
        {
            // A null result means either nothing is cached yet or the pair has no cache field, and
            // both cases force a fresh read from the store.
            List<CertificateInfo> list = this.GetListObject(storeName, storeLocation);
            if (list == null)
                refresh = true;

            if (!refresh)
                return list;

            // A cached list is cleared and refilled in place, so a list returned by an earlier
            // call also changes to the new contents.
            if (list != null)
                list.Clear();
            else
                list = new List<CertificateInfo>();

            X509Store certStore = new X509Store(storeName, storeLocation);
            // Read-only access is enough because the certificates are only enumerated.
            certStore.Open(OpenFlags.ReadOnly);

            X509Certificate2Collection certCollection = certStore.Certificates;

            foreach (X509Certificate2 x509 in certCollection)
            {
                // Store names other than My and Root match no case, so for them the returned list
                // stays empty.
                switch (storeName)
                {
                    case StoreName.My:
                        //Check Extensions
                        bool containsType = false;
                        try
                        {
                            foreach (X509Extension ext in x509.Extensions)
                            {
                                // Only the extension with this identifier is inspected, and it is
                                // cast to the enhanced key usage type to reach its usage list.
                                if (ext.Oid.Value == "2.5.29.37")
                                {
                                    X509EnhancedKeyUsageExtension ex = (X509EnhancedKeyUsageExtension)ext;
                                    System.Security.Cryptography.OidCollection c =
                                        ex.EnhancedKeyUsages;
                                    foreach (System.Security.Cryptography.Oid i in c)
                                    {
                                        // The assignment keeps the result of the latest
                                        // comparison, so the loop exits with true at the first
                                        // matching usage or ends with false; a list holding
                                        // another usage and then this one gives false, then true,
                                        // and stops.
                                        if (containsType = (i.Value == "1.3.6.1.5.5.7.3.2"))//Check if it's client authentication
                                            break;
                                    }
                                    // Scanning ends after the first enhanced key usage extension
                                    // whether or not client authentication was found there.
                                    break;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception here leaves containsType false, because a true value
                            // breaks out of both loops first, so this certificate is skipped and
                            // the scan goes on with the next one.
                            SMTraceUtility.Trace(TraceLevel.Error, "Getting Certificates Extentions exception:\n" + e.Message);
                        }
                        if (containsType)
                        {
                            CertificateInfo ci = new CertificateInfo(x509);
                            if (ci.CommonName != string.Empty)
                                list.Add(ci);
                        }
                        break;
                    // Root certificates are not filtered by usage; only the common name check
                    // applies.
                    case StoreName.Root:
                        CertificateInfo ci2 = new CertificateInfo(x509);
                        if (ci2.CommonName != string.Empty)
                            list.Add(ci2);
                        break;
                }
            }

            certStore.Close();
            // Ordering comes from CertificateInfo's own comparison, which also decides which
            // duplicate the lookups below find first.
            list.Sort();
            // For a pair without a cache field the list is not stored, so the next call reads the
            // store again.
            this.SetListObject(storeName, storeLocation, list);
            
            return list;
        }

        /// <summary>
        /// Returns a certificate by common name.
        /// </summary>
        /// <param name="storeName"></param>
        /// <param name="storeLocation"></param>
        /// <param name="commonName"></param>
        /// <returns></returns>
        public CertificateInfo GetCertificateByCommonName(StoreName storeName, StoreLocation storeLocation, String commonName)
        {
            // No refresh happens here; the search sees only what the last GetCertificateList call
            // for this pair found.
            List<CertificateInfo> list = this.GetListObject(storeName, storeLocation);
            if (list == null)
                return null;
            foreach (CertificateInfo ci in list)
            {
                // Exact, case-sensitive match; with duplicate common names the first in sorted
                // order is returned.
                if (ci.CommonName == commonName)
                    return ci;
            }
            return null;
        }

        /// <summary>
        /// Returns a certificate by hash.
        /// </summary>
        /// <param name="storeName"></param>
        /// <param name="storeLocation"></param>
        /// <param name="hash"></param>
        /// <returns></returns>
        public CertificateInfo GetCertificateByHash(StoreName storeName, StoreLocation storeLocation, String hash)
        {
            List<CertificateInfo> list = this.GetListObject(storeName, storeLocation);
            if (list == null)
                return null;
            foreach (CertificateInfo ci in list)
            {
                // Compared as strings with ==, so the hash text must match the form HashString
                // produces exactly, including letter case.
                if (ci.HashString == hash)
                    return ci;
            }
            return null;
        }

        /// <summary>
        /// Maps a store name and location to its cache field and returns null for any other
        /// combination, which GetCertificateList treats as nothing cached.
        /// </summary>
        private List<CertificateInfo> GetListObject(StoreName storeName, StoreLocation storeLocation)
        {
            switch (storeName)
            {
                case StoreName.My:

                    switch (storeLocation)
                    {
                        case StoreLocation.CurrentUser:
                            return this._clientCertificates_CurrentUserStoreLocation;
                        case StoreLocation.LocalMachine:
                            return this._clientCertificates_LocalMachineStoreLocation;
                    }
                    break;
                case StoreName.Root:
                    switch (storeLocation)
                    {
                        case StoreLocation.CurrentUser:
                            return this._serverCertificates_CurrentUserStoreLocation;
                        case StoreLocation.LocalMachine:
                            return this._serverCertificates_LocalMachineStoreLocation;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Counterpart of GetListObject; combinations without a field are ignored.
        /// </summary>
        private void SetListObject(StoreName storeName, StoreLocation storeLocation, List<CertificateInfo> list)
        {
            switch (storeName)
            {
                case StoreName.My:

                    switch (storeLocation)
                    {
                        case StoreLocation.CurrentUser:
                            this._clientCertificates_CurrentUserStoreLocation = list;
                            break;
                        case StoreLocation.LocalMachine:
                            this._clientCertificates_LocalMachineStoreLocation = list;
                            break;
                    }
                    break;
                case StoreName.Root:
                    switch (storeLocation)
                    {
                        case StoreLocation.CurrentUser:
                            this._serverCertificates_CurrentUserStoreLocation = list;
                            break;
                        case StoreLocation.LocalMachine:
                            this._serverCertificates_LocalMachineStoreLocation = list;
                            break;
                    }
                    break;
            }
        }
    }
}
