/*
 * Declares an internal Email class whose only member is an empty constructor.
 */
using System.Net.Mail;
using System.Net.Configuration;

namespace TalvaTo
{
    class Email
    {
        public Email()
        {
        }
    }
}
