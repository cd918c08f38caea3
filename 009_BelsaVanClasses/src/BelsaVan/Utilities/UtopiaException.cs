using System;
using BelsaVan.Enums;

namespace BelsaVan.Utilities
{
    /// <summary>
    /// An error of the service, carrying its ExceptionTypeEnum and, when the service gave one,
    /// its error id.
    /// </summary>
    public class UtopiaException : Exception
    {
        public ExceptionTypeEnum ExceptionType { get; }

        public int? ErrorId { get; }

        public UtopiaException(string message) : this(ExceptionTypeEnum.General, null, message)
        {
        }

        public UtopiaException(ExceptionTypeEnum exceptionType) : this(exceptionType, null, exceptionType.ToString())
        {
        }

        public UtopiaException(ExceptionTypeEnum exceptionType, string message) : this(exceptionType, null, message)
        {
        }

        public UtopiaException(ExceptionTypeEnum exceptionType, int? errorId, string message) : base(message)
        {
            ExceptionType = exceptionType;
            ErrorId = errorId;
        }
    }
}
