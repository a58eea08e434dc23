namespace OneClickLocalization
{
    /// <summary>
    /// Automatic translation of texts. Only the choice of provider is part of the project.
    /// </summary>
    public class OneClickLocalization_Translate
    {
        public enum TranslationProvider
        {
            FreeGoogle
        }
    }
}
