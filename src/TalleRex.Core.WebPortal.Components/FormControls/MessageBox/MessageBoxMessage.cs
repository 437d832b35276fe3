using System;

namespace TalleRex.Core.WebPortal.Components.FormControls.MessageBox
{

    /// <summary>
    ///
    /// </summary>
    public class MessageBoxMessage
    {

        #region Properties

        /// <summary>
        ///
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        ///
        /// </summary>
        public string ExtendedMessage { get; set; }

        /// <summary>
        ///
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        ///
        /// </summary>
        public MessageBoxType Type { get; set; }

        /// <summary>
        /// Wheter the short and extended message is html or plain text
        /// </summary>
        public bool IsHtml { get; set; }

        #endregion

    }

}
