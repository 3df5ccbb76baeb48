using System;
using System.Security.Permissions;

namespace ObreVel.Core
{
    #region ObreVelException
    /// <summary>
    /// SelleVan exceptions handler class
    /// </summary>
    public class ObreVelException : ApplicationException
    {
        /// <summary>
        /// SelleVan exceptions handler class
        /// </summary>
        /// <param name="message">error text</param>
        public ObreVelException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Leaves the message at the ApplicationException default.
        /// </summary>
        public ObreVelException()
        {
            ;
        }
    }
    #endregion
}
