/*
 * Russian error texts. Each At* property is a phrase of the form "during X" that fills the first
 * slot of TemplateAtWithMessage. BaseException.GetMessage formats that template as "Error
 * {action}: {message}". AccessDenied and CouldNotResolve are complete sentences rather than action
 * phrases.
 */
namespace Portable.Localization
{
    public static class ErrorMessages
    {
        public static string AtAuthorization
        {
            get { return "при авторизации"; }
        }

        /// <summary>
        /// The bundle binding, unbinding, downloading and deleting phrases match the operations
        /// that the bundle and bundle file providers perform.
        /// </summary>
        public static string AtBundleBinding
        {
            get { return "при привязке контента к устройству"; }
        }

        public static string AtBundleDeleting
        {
            get { return "при удалении контента"; }
        }

        public static string AtBundleDownloading
        {
            get { return "при загрузке контента"; }
        }

        public static string AtBundleUnbinding
        {
            get { return "при отвязке контента от устройства"; }
        }

        public static string AtCollectionLoading
        {
            get { return "при загрузке коллекции"; }
        }

        public static string AtCollectionRefreshing
        {
            get { return "при обновлении коллекции"; }
        }

        public static string AtCommentAdding
        {
            get { return "при добавлении комментария"; }
        }

        public static string AtCommentDeleting
        {
            get { return "при удалении комментария"; }
        }

        public static string AtContentOpening
        {
            get { return "при открытии контента"; }
        }

        public static string AtFeedLoading
        {
            get { return "при загрузке ленты"; }
        }

        public static string AtFeedRefreshing
        {
            get { return "при обновлении ленты"; }
        }

        public static string AtLoggingOut
        {
            get { return "при выходе"; }
        }

        public static string AtLoginFormLoading
        {
            get { return "при загрузке формы входа"; }
        }

        /// <summary>
        /// Means "while loading the PDF".
        /// </summary>
        public static string AtPdfContentLoading
        {
            get { return "при загрузке PDF"; }
        }

        public static string AtPostAdding
        {
            get { return "при добавлении сообщения"; }
        }

        public static string AtTabClosing
        {
            get { return "при закрытии вкладки"; }
        }

        /// <summary>
        /// Means "Access denied".
        /// </summary>
        public static string AccessDenied
        {
            get { return "Доступ запрещён"; }
        }

        /// <summary>
        /// Means that content of this type could not be opened.
        /// </summary>
        public static string CouldNotResolve
        {
            get { return "Не удалось открыть контент этого типа"; }
        }

        /// <summary>
        /// {0} takes an At* phrase and {1} the exception message; for example, AtTabClosing and
        /// "Timeout" give "Ошибка при закрытии вкладки: Timeout".
        /// </summary>
        public static string TemplateAtWithMessage
        {
            get { return "Ошибка {0}: {1}"; }
        }
    }
}
