/*
 * Russian UI strings, each exposed as a read-only static property that returns a fixed literal.
 */
namespace Portable.Localization
{
    public static class AppStrings
    {
        public static string Available
        {
            get { return "Доступно"; }
        }

        /// <summary>
        /// Means "Empty page".
        /// </summary>
        public static string BlankTitle
        {
            get { return "Пустая страница"; }
        }

        /// <summary>
        /// This and the two collection texts end with an ellipsis, as in-progress messages.
        /// </summary>
        public static string ClosingOpenedContent
        {
            get { return "Закрытие открытого контента..."; }
        }

        public static string CollectionLoadingText
        {
            get { return "Загрузка коллекции..."; }
        }

        public static string CollectionRefreshingText
        {
            get { return "Обновление коллекции..."; }
        }

        public static string CollectionTitle
        {
            get { return "Коллекция"; }
        }

        /// <summary>
        /// Means "Feed", while CollectionTitle means "Collection".
        /// </summary>
        public static string FeedTitle
        {
            get { return "Лента"; }
        }

        public static string LoginTitle
        {
            get { return "Вход"; }
        }

        /// <summary>
        /// Asks whether the user really wants to log out; LogoutConfirmationTitle, meaning
        /// "Logout", heads the same dialog.
        /// </summary>
        public static string LogoutConfirmationText
        {
            get { return "Вы действительно хотите выйти?"; }
        }

        public static string LogoutConfirmationTitle
        {
            get { return "Выход"; }
        }
    }
}
