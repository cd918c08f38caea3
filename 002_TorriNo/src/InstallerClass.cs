/*
 * Installer component that installs the printer after the setup commits and removes it before
 * uninstall. Both handlers call PrinterInstall and ignore its true/false result, so a failed
 * printer install or removal doesn't stop the setup. The PrinterInstall progress events have no
 * subscribers here, so their reports go nowhere.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Configuration;

namespace TorriNo
{
    /// <summary>
    /// RunInstaller(true) lets installer tools find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class InstallerClass : Installer
    {
        private System.ComponentModel.IContainer components;

        public InstallerClass()
        {
            InitializeComponent();
            this.Committed += new InstallEventHandler(InstallerClass_Committed);
            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(InstallerClass_BeforeUninstall);
        }


        //remove printer before uninstalling.
        private void InstallerClass_BeforeUninstall(object sender, InstallEventArgs e)
        {
            PrinterInstall.UninstallPrinter();
        }

        /// <summary>
        /// Performs the functions required after the env have been commited.
        /// </summary>
        private void InstallerClass_Committed(
               object sender, InstallEventArgs e)
        {
            PrinterInstall.InstallPrinter();
      }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
