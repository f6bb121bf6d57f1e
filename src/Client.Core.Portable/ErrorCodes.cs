/*
 * Error codes stored as integers in BaseException.Code.
 */
namespace Client.Core.Portable
{
    public enum ErrorCodes
    {
        Unknown = 0,
        CollectionFillingFailedFromServer = 1,
        CollectionFillingFailedAccessDenied = 2
    }
}
