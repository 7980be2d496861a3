namespace ZaldeRen.Dialogs
{
    /// <summary>
    /// Return codes of the buttons of a custom AlertDialog.
    /// </summary>
    public enum AlertDialogResponseIndex
    {
        NO = 0,
        YES = 1
    }
}
