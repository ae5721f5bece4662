/*
 * Independent field checks for form input; the name, phone and email checks accept null or empty
 * values, while the password check rejects them.
 */
using System;
using System.Text.RegularExpressions;

namespace ZalnoZo.XForms.ViewModels.Base
{
    public class Validation
    {
        public bool ValidateNomOrPrenom (string nomORprenom)
        {
            if (!string.IsNullOrEmpty(nomORprenom))
            {
                var text = nomORprenom;

                // Each character is parsed on its own, so any digit fails the name: "Jean2"
                // returns false.
                foreach (var letter in text)
                {
                    if (Int32.TryParse(letter.ToString(), out _))
                        return false;
                }
            }
            

            return true;
        }

        public bool ValidateNumberPhone (string numPhone)
        {
            if (!string.IsNullOrEmpty(numPhone))
            {
                // Accepts exactly ten digits starting with 0 and a non-zero second digit, e.g.
                // "0612345678"; surrounding spaces are trimmed before matching.
                var regexNumPhone = new Regex(@"^((0)[1-9][0-9]{8})$");
                var testPhone = numPhone.Trim()?.ToString();
                return regexNumPhone.IsMatch(testPhone);
            }
                

            return true;
        }
        public bool ValidateEmail (string email)
        {
            if(!string.IsNullOrEmpty(email))
            {
                var regexEmail = new Regex(@"^[_A-Za-z0-9-\+]+(\.[_A-Za-z0-9-]+)*@[A-Za-z0-9-]+(\.[A-Za-z0-9]+)*(\.[A-Za-z]{2,})$");
                return regexEmail.IsMatch(email);
            }
            return true;  
            
        }

        public bool ValidatePassword(string password)
        {
            // Only length is checked: at least eight characters.
            if (string.IsNullOrEmpty(password) || password.Length < 8)
                return false;

            return true;
        }
    }
}
