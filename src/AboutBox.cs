/*
 * Fills the about dialog from the running assembly: its product attribute gives the window title,
 * through a format resource, and the first label, and its version gives the second label.
 */
namespace MMO
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using MMO.Properties;

    /// <summary>
    /// Shows the product name and the version of the running program.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();

            Assembly assembly = Assembly.GetExecutingAssembly();
            string product = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute))).Product;
            Text = string.Format(Resources.AboutFormat, product);
            productLabel.Text = product;
            versionLabel.Text = string.Format(Resources.VersionFormat, assembly.GetName().Version);
        }
    }
}
