using System;

namespace BusinessLogicLayer
{
    public class GenericEmail
    {
        public bool CreateEmailXML(string ownerId, string relKey, string subject, string hasAttachment, string[] attachments, bool isHtml, string content, string sourcePage, string to, string contactName) { throw new NotImplementedException(); }
        public string SaveEmailXML() { throw new NotImplementedException(); }
    }
}
