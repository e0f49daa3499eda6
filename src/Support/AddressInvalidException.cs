/*
 * Exception whose Message is built from the invalid address; a null address is stored and shown as
 * "NULL".
 */
using System;

namespace CalsaVel.Support
{
    public class AddressInvalidException : Exception
    {

        private readonly string address = string.Empty;

        public AddressInvalidException(string _address)
            : base(string.Empty)
        {
            this.address = _address ?? "NULL";
        }

        public string Address
        {
            get { return this.address; }
        }

        public override string Message
        {
            get { return "Address: " + this.address + " is invalid!"; }
        }
    }
}
