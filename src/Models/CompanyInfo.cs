/*
 * The company profile printed on reports and shown in the sidebar.
 */
namespace QuanoTro.Models
{
    public class CompanyInfo
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string LogoPath { get; set; }

        /// <summary>
        /// True when the name, phone and address that the printed report's header draws are all
        /// filled in.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(Name)
                && !string.IsNullOrWhiteSpace(Phone)
                && !string.IsNullOrWhiteSpace(Address);
        }
    }
}
