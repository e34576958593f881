namespace Bralario.Connect.OnPremise
{
    /// <summary>
    /// What the setup dialog returns; the text fields are set only when Success is true.
    /// </summary>
    public class ModalResult
    {
        public bool Success { get; set; }
        public string Guid { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SageInstallationLocation { get; set; }
    }
}
