using System;
using System.Linq;
using System.Windows.Forms;
using VelriRen.MyobLiveIntegration.BLL;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public static class Program
    {
        /// <summary>Starts the main window; "/log" starts it in Log mode, reading a VelriRen batch from a log file.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.Run(CreateMainForm(args));
        }

        /// <summary>
        /// The main window as the program starts it: the "Default" configuration in use, and the licence checked. On the first
        /// start the default values are stored as "Default", for the configuration dialog to open on.
        /// </summary>
        public static frmMain CreateMainForm(string[] args)
        {
            if (!Helper.CheckMYOBConfigurationFile())
                Helper.SaveConfiguration(new Configuration(), "Default");
            Helper.Configuration = Helper.LoadConfiguration("Default");
            var form = new frmMain();
            form.FormMode = args.Contains("/log", StringComparer.OrdinalIgnoreCase) ? frmMain.MainFormModeEnum.Log : frmMain.MainFormModeEnum.Integration;
            form.MyobLicenseDetail = Helper.TestMYOBConfiguration(false).MyobLicenseValidationEntity;
            return form;
        }
    }
}
namespace VelriRen.MyobLiveIntegration.GUI.My
{
    internal static class MyProject
    {
        public static Microsoft.VisualBasic.ApplicationServices.ApplicationBase Application { get; } = new Microsoft.VisualBasic.ApplicationServices.ApplicationBase();
    }
}
