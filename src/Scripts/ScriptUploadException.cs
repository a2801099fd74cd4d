/*
 * Exception type that carries only a message, with an optional inner exception as its cause.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.Scripts
{
    public class ScriptUploadException : Exception
    {
        public ScriptUploadException(string errMsg)
            : base(errMsg)
        {
        }

        /// <summary>
        /// The wrapped exception becomes InnerException, so its own stack trace stays available to
        /// callers.
        /// </summary>
        public ScriptUploadException(string errMsg, Exception inner)
            : base(errMsg, inner)
        {
        }
    }
}
