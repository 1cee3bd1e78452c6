/*
 * Keeps process-wide licensing state in static fields behind getter and setter pairs, keeps four
 * handler lists that grow and shrink through Delegate.Combine and Delegate.Remove, and hands
 * machine id, key comparison and response checks to RuntimeLicenseProvider. The static constructor
 * runs PrepareEnvironment and then InitializeStore before it sets any default, so both
 * initializers have run before a field is first read. InitializeLicense puts most fields back to
 * those defaults, but it loads activationToken from a different config id and leaves productKey
 * and expiryDate as they are. LoadFile reads a whole file into memory and passes the bytes on
 * through WriteBytes and SaveBytesToStore to RuntimeLicenseProvider.StoreBytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Bootstrap.ResourceLoading;
using Bootstrap2;
using Licensing;
using Licensing2;
using ResourceLoader;

namespace App.Licensing
{
    internal partial class LicenseManager2
    {
        private static bool activated;
        private static bool trialExpired;
        private static bool offlineMode;
        private static bool debugEnabled;
        private static bool tamperDetected;
        private static bool registered;
        private static int retryCount;
        private static int errorCode;
        /// <summary>
        /// Held as object and filled from DecryptConfigString, but GetProductKey and
        /// GetActivationToken cast to string, so a setter given a non-string value makes the next
        /// get throw InvalidCastException.
        /// </summary>
        private static object productKey;
        private static object activationToken;
        private static int attemptCount;
        private static int maxAttempts;
        private static int lastStatus;
        private static License.EvaluationType licenseType;
        private static System.DateTime expiryDate;
        /// <summary>
        /// Typed as object while GetValueStore casts to SortedList and GetKeyBytes casts to byte[],
        /// so the setters must be given those types.
        /// </summary>
        private static object valueStore;
        private static object keyBytes;
        /// <summary>
        /// Each handler list stays null until its first Add call, and it goes back to null once its
        /// last handler is removed.
        /// </summary>
        private static object statusChanged;
        private static object errorRaised;
        private static object resultReady;
        private static object configChanged;

        /// <summary>
        /// Every instance runs InitializeStore again before the instance is handed to
        /// RegisterInstance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LicenseManager2()
        {
            InitializeStore();
            RegisterInstance((object)this);
        }

        /// <summary>
        /// PrepareEnvironment and InitializeStore must come before the assignments below, because
        /// the DecryptConfigString calls follow them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static LicenseManager2()
        {
            PrepareEnvironment();
            InitializeStore();
            activated = false;
            trialExpired = false;
            offlineMode = false;
            debugEnabled = false;
            tamperDetected = false;
            registered = false;
            retryCount = 0;
            errorCode = 0;
            // The numbers are config ids passed to ModuleLoader.DecryptConfigString, and the
            // strings it returns become the default product key and activation token.
            productKey = ModuleLoader.DecryptConfigString(63910);
            activationToken = ModuleLoader.DecryptConfigString(63962);
            // Counters start at attemptCount 1, maxAttempts 0 and lastStatus 1, the same values
            // InitializeLicense restores.
            attemptCount = 1;
            maxAttempts = 0;
            lastStatus = 1;
            licenseType = License.EvaluationType.Trial_Days;
            // DateTime.Now read when the type is initialised, so by default expiryDate is at or
            // before any later GetCurrentTime result.
            expiryDate = GetCurrentTime();
            valueStore = new SortedList();
            keyBytes = new byte[0];
        }

        #region ExperiTesting

        /// <summary>
        /// e must be a string path, or the cast throws InvalidCastException, and FileStream throws
        /// if the file can't be opened; the buffer is sized from the stream's Length and filled
        /// with a single Read call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadFile(object e)
        {
            var stream = new FileStream((string)e, FileMode.Open, FileAccess.Read);
            var data = new Byte[GetStreamLength((object)stream)];
            ReadStream((object)stream, (object)data, 0, data.Length);
            CloseStream((object)stream);
            WriteBytes((object)data);
        }

        #endregion

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent Add and Remove calls on
        /// any of the four lists are serialized and no handler is lost; e must be a Delegate whose
        /// type matches the handlers already in the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void AddStatusChanged(object e)
        {
            statusChanged = CombineDelegates(statusChanged, e);
        }
        /// <summary>
        /// Delegate.Remove takes out the last matching entry, and it returns the list unchanged
        /// when e isn't in it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void RemoveStatusChanged(object e)
        {
            statusChanged = RemoveDelegate(statusChanged, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void AddErrorRaised(object e)
        {
            errorRaised = CombineDelegates(errorRaised, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void RemoveErrorRaised(object e)
        {
            errorRaised = RemoveDelegate(errorRaised, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void AddResultReady(object e)
        {
            resultReady = CombineDelegates(resultReady, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void RemoveResultReady(object e)
        {
            resultReady = RemoveDelegate(resultReady, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void AddConfigChanged(object e)
        {
            configChanged = CombineDelegates(configChanged, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [SpecialName]
        public static void RemoveConfigChanged(object e)
        {
            configChanged = RemoveDelegate(configChanged, e);
        }

        /// <summary>
        /// The object from RuntimeLicenseProvider.GetMachineId is cast to string here, so a result
        /// of any other type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetMachineId()
        {
            return (string)FetchMachineId();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsSameKey(object e, object k)
        {
            return CompareKeys(e, k);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsValidResponse(object e)
        {
            return VerifyLicense(e);
        }
        /// <summary>
        /// Each call makes a new RuntimeLicenseProvider, and e must be a byte[].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveBytesToStore(object e)
        {
            new RuntimeLicenseProvider().StoreBytes((byte[])e);
        }

        /// <summary>
        /// Puts the counters, flags, licenseType, valueStore and keyBytes back to the
        /// static-constructor defaults; the GetCurrentTime result is discarded and expiryDate is
        /// left as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeLicense()
        {
            #region SRM
            GetCurrentTime();
            valueStore = new SortedList();
            keyBytes = new byte[] { };
            retryCount = 0;
            attemptCount = 1;
            maxAttempts = 0;
            lastStatus = 1;
            activated = false;
            registered = false;
            licenseType = License.EvaluationType.Trial_Days;
            offlineMode = false;
            trialExpired = false;
            // Config id 63858 differs from the 63962 the static constructor uses, so after a reset
            // the token can differ from its first value.
            errorCode = 0; debugEnabled = false; tamperDetected = false; activationToken = ModuleLoader.DecryptConfigString(63858);
            #endregion
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComposeMessage(bool e, bool k, bool o, bool @as)
        {
            return (string)BuildVerificationResult(k, @as, e, o);
        }

        #region PIA-NGA
        /// <summary>
        /// Each accessor reads or writes its static field directly, with no lock and no check of
        /// the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static bool GetActivated() { return activated; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetActivated(bool e) { activated = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static String GetProductKey() { return (string)productKey; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetProductKey(object e) { productKey = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static String GetActivationToken() { return (string)activationToken; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetActivationToken(object e) { activationToken = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static bool GetTrialExpired() { return trialExpired; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetTrialExpired(bool e) { trialExpired = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static bool GetOfflineMode() { return offlineMode; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetOfflineMode(bool e) { offlineMode = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static bool GetDebugEnabled() { return debugEnabled; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetDebugEnabled(bool e) { debugEnabled = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static bool GetTamperDetected() { return tamperDetected; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetTamperDetected(bool e) { tamperDetected = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static bool GetRegistered() { return registered; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetRegistered(bool e) { registered = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static int GetRetryCount() { return retryCount; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetRetryCount(int e) { retryCount = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static int GetErrorCode() { return errorCode; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetErrorCode(int e) { errorCode = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static int GetLastStatus() { return lastStatus; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetLastStatus(int e) { lastStatus = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static int GetAttemptCount() { return attemptCount; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetAttemptCount(int e) { attemptCount = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static int GetMaxAttempts() { return maxAttempts; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetMaxAttempts(int e) { maxAttempts = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static License.EvaluationType GetLicenseType() { return licenseType; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetLicenseType(License.EvaluationType e) { licenseType = e; }
        /// <summary>
        /// Returns the stored array itself rather than a copy, so a caller that writes into it
        /// changes the shared key bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static byte[] GetKeyBytes() { return (byte[])keyBytes; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetKeyBytes(object e) { keyBytes = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static DateTime GetExpiryDate() { return expiryDate; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetExpiryDate(DateTime e) { expiryDate = e; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static SortedList GetValueStore() { return (SortedList)valueStore; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void SetValueStore(object e) { valueStore = e; }
        #endregion
        #region ExperiMethods
        /// <summary>
        /// Local time from DateTime.Now, not UTC.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetCurrentTime()
        {
            return System.DateTime.Now;
        }

        /// <summary>
        /// Always returns true, whatever the environment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEnvironmentValid()
        {
            return true;
        }

        /// <summary>
        /// Always returns false, whatever the environment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEnvironmentCompromised()
        {
            return false;
        }

        /// <summary>
        /// Delegate.Combine returns the other argument when one of them is null, which lets the
        /// first Add work on a null field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object e, object k)
        {
            return System.Delegate.Combine((System.Delegate)e, (System.Delegate)k);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object e, object k)
        {
            return System.Delegate.Remove((System.Delegate)e, (System.Delegate)k);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FetchMachineId()
        {
            return RuntimeLicenseProvider.GetMachineId();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CompareKeys(object e, object k)
        {
            return RuntimeLicenseProvider.CompareKeys(e, k);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool VerifyLicense(object e)
        {
            return RuntimeLicenseProvider.VerifyLicense(e);
        }

        /// <summary>
        /// Returns a long, and LoadFile uses it as the array length, so a file longer than an array
        /// can hold makes the allocation throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static global::System.Int64 GetStreamLength(object e)
        {
            return ((global::System.IO.Stream)e).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadStream(object e, object k, int o, int @as)
        {
            // Returns the number of bytes read, which can be less than @as; LoadFile ignores this
            // value.
            return ((global::System.IO.Stream)e).Read((byte[])k, o, @as);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object e)
        {
            ((global::System.IO.Stream)e).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteBytes(object e)
        {
            SaveBytesToStore(e);
        }

        /// <summary>
        /// Sends the four flags on to Codec.ComputeMachineHash in the order they arrive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BuildVerificationResult(bool e, bool k, bool o, bool @as)
        {
            return Codec.ComputeMachineHash(e, k, o, @as);
        }

        /// <summary>
        /// Runs from both the static and the instance constructor, so Bootstrapper.Initialize is
        /// called once per type load and once more for each instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeStore()
        {
            Bootstrapper.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PrepareEnvironment()
        {
            ResourceResolver.EnsureInitialized();
        }
        #endregion
    }
}
