using UnityEngine;

namespace ResourcesInit
{
    /// <summary>
    /// The remote check that MediationSdK runs: it posts this app's package and product names to the
    /// check server, and agreement is granted only when the reply equals Get_Result.
    /// </summary>
    public class Init
    {
        public static readonly Init Instance = new Init();

        /// <summary>
        /// The check server's address. With none set the check fails.
        /// </summary>
        public static string ServerURL;

        private const string Result = "accepted";

        public string PackageName;
        public string ItemName;
        private bool agree;

        public void Initialize()
        {
            PackageName = Application.identifier;
            ItemName = Application.productName;
        }

        public WWWForm ServerSyncEnd(string packageName, string itemName)
        {
            WWWForm form = new WWWForm();
            form.AddField("packageName", packageName);
            form.AddField("itemName", itemName);
            return form;
        }

        public string Get_URL()
        {
            return ServerURL;
        }

        public string Get_Result()
        {
            return Result;
        }

        public void SetAgree(bool value)
        {
            agree = value;
        }

        public bool GetAgree()
        {
            return agree;
        }
    }
}
