/*
 * Collects outgoing e-mails as XML elements in memory, then writes them to the mail tables.
 * CreateEmailXML only appends to the pending list and always returns true. SaveEmailXML inserts,
 * per pending e-mail, one main row, one recipient row and any attachment rows, all in a single
 * transaction. It empties the list whether or not it succeeded, so an instance can be filled and
 * saved again.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Xml.Linq;

namespace BusinessLogicLayer
{
    public class GenericEmail
    {
        // The e-mails created and not yet saved.
        XElement emails = new XElement("Emails");

        public bool CreateEmailXML(string ownerId, string relKey, string subject, string hasAttachment, string[] attachments, bool isHtml, string content, string sourcePage, string to, string contactName)
        {
            // A null argument leaves its element empty.
            XElement email = new XElement("Email",
                new XElement("OwnerId", ownerId), new XElement("RelKey", relKey), new XElement("Subject", subject),
                new XElement("Content", content), new XElement("IsHtml", isHtml ? "Y" : "N"), new XElement("SourcePage", sourcePage),
                new XElement("To", to), new XElement("ContactName", contactName));
            // Attachments are read only when hasAttachment is exactly "Y".
            if (hasAttachment == "Y")
                foreach (string path in attachments)
                    email.Add(new XElement("Attachment", path));
            emails.Add(email);
            return true;
        }

        // Writes the pending e-mails to the outgoing-mail tables in one transaction, then forgets them.
        public string SaveEmailXML()
        {
            // Nothing is opened when the list is empty.
            if (!emails.HasElements)
                return "No Email";
            try
            {
                using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
                {
                    con.Open();
                    // Every insert below runs under this transaction. Commit comes only after all
                    // e-mails, so an exception anywhere skips it and none of the batch is
                    // committed.
                    SqlTransaction tran = con.BeginTransaction();
                    foreach (XElement email in emails.Elements())
                    {
                        SqlCommand cmd = new SqlCommand("insert into trans_emails (emails_ownerid, emails_relkey, emails_subject, emails_content, emails_ishtml, emails_sourcepage) values (@owner, @relkey, @subject, @content, @ishtml, @source) returning emails_id", con, tran);
                        cmd.Parameters.AddWithValue("@owner", (string)email.Element("OwnerId"));
                        cmd.Parameters.AddWithValue("@relkey", (string)email.Element("RelKey"));
                        cmd.Parameters.AddWithValue("@subject", (string)email.Element("Subject"));
                        cmd.Parameters.AddWithValue("@content", (string)email.Element("Content"));
                        cmd.Parameters.AddWithValue("@ishtml", (string)email.Element("IsHtml"));
                        cmd.Parameters.AddWithValue("@source", (string)email.Element("SourcePage"));
                        // The scalar the first insert returns is taken as the new e-mail's id,
                        // which the recipient and attachment rows point to.
                        int id = Convert.ToInt32(cmd.ExecuteScalar());
                        cmd = new SqlCommand("insert into trans_emailrecipients (emailrecipients_mainid, emailrecipients_email, emailrecipients_name) values (@id, @email, @name)", con, tran);
                        cmd.Parameters.AddWithValue("@id", id);
                        cmd.Parameters.AddWithValue("@email", (string)email.Element("To"));
                        cmd.Parameters.AddWithValue("@name", (string)email.Element("ContactName"));
                        cmd.ExecuteNonQuery();
                        foreach (XElement attachment in email.Elements("Attachment"))
                        {
                            cmd = new SqlCommand("insert into trans_emailattachments (emailattachments_mainid, emailattachments_path) values (@id, @path)", con, tran);
                            cmd.Parameters.AddWithValue("@id", id);
                            cmd.Parameters.AddWithValue("@path", (string)attachment);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                }
                return "Success";
            }
            catch (Exception ex)
            {
                // Failures come back as the exception's message instead of being thrown, and
                // callers compare the result with "Success".
                return ex.Message;
            }
            finally
            {
                // This runs after the return value is computed, on success and failure alike.
                emails.RemoveAll();
            }
        }
    }
}
