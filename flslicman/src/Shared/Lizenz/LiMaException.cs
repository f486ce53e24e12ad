/*
 * Exception whose text is kept in a Message property declared with new; code that holds it as
 * Exception reads the base Message instead.
 */
namespace Shared.Lizenz
{
    using System;

    internal class LiMaException : Exception
    {
        #region Eigentschaften

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public new string Message { get; private set; }

        #endregion Eigentschaften

        #region Konstruktor

        public LiMaException (string message)
        {
            this.Message = message;
        }
        
        #endregion Konstruktor        
    }
}
