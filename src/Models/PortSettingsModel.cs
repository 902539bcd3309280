/*
 * Serial-port settings of the weighing machine; stop bits, parity and handshake are kept as the
 * names shown in Port Setup.
 */
namespace QuanoTro.Models
{
    public class PortSettingsModel
    {
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public string StopBits { get; set; }
        public string Parity { get; set; }
        public string Handshake { get; set; }
    }
}
