namespace MMO
{
    /// <summary>
    /// The layer tree of the main window, a plain Windows Forms tree view.
    /// </summary>
    public class TreeView : System.Windows.Forms.TreeView
    {
    }
}
