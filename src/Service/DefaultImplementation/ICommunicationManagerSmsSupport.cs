/*
 * Declares the SMS contract: validate or normalise a raw recipient address, then send a free-form
 * text body.
 */
using System;

using CalsaVel.Support;

using CalsaVel.Domain;



namespace CalsaVel.Service.DefaultImplementation
{
    public interface ICommunicationManagerSmsSupport
    {
        bool IsAddressValid(String _rawAddress);

        String TransformAddress(String _rawAddress);

        /// <summary>
        /// Overload without a sender; the other overload adds the sender as its last argument.
        /// </summary>
        void SendFreeFormNotification(String _to,
                                              String _body);

        void SendFreeFormNotification(String _to,
                                                String _body,
                                                String _from);
    }
}
