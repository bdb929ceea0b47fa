using Microsoft.Office.Interop.Outlook;
using System;
using System.Globalization;

namespace DravoVel.Outlook
{
    public class ThisAddIn
    {
        public Application Application { get; private set; }

        // Outlook creates the add-in with its running Application.
        public ThisAddIn(Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
        }

        // Outlook calls this once it has loaded the add-in.
        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Logs.Log("ThisAddIn ThisAddIn_Startup");
            CultureInfoManager.SetProductCulture(CultureInfo.CurrentUICulture);
            OutLookAddInBusiness.StartOutlookConnection();
        }
    }

    internal sealed class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
