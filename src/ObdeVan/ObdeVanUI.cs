namespace ObdeVan
{
    /// <summary>
    /// Codes ElmeFen hands back to the front end in messageCode (0: done).
    /// </summary>
    public class ObdeVanUI
    {
        public enum ReturnCode
        {
            /// <summary>An error the API describes in the message</summary>
            VSMB_MSG_API_CUSTOM = 2,
            /// <summary>The call names no class, method or key that exists</summary>
            VSMB_MSG_INC_MSG = 3,
            /// <summary>A property on the call's path returned nothing or an index is not a number</summary>
            VSMB_MSG_OPC_NOT_FOUND = 4
        }
    }
}
