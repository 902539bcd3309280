/*
 * Connects to the weighing machine over a serial port built by CreatePort from the stored port
 * settings (Port Setup's Test Connection builds its port there too). Start opens the port and
 * reports the outcome through OnStatusChanged in a short plain text that fits the top bar (an
 * emoji there draws nothing under Mono); a background thread then reads one reading a line and
 * raises OnDataReceived for each, because not every runtime raises SerialPort.DataReceived.
 * Close stops the thread and closes the port.
 */
using System.IO.Ports;
using QuanoTro.Models;

namespace QuanoTro.Services
{
    public class SerialCommunicationService
    {
        private SerialPort _port;
        private Thread _reader;
        private volatile bool _running;

        public event Action<string> OnStatusChanged;
        public event Action<string> OnDataReceived;

        public void Configure(PortSettingsModel settings)
        {
            _port = CreatePort(settings);
        }

        /// <summary>
        /// Setting names map to enums by name: One, Two, None, Odd and Even parse directly. RTS and
        /// RTSXOnXOff differ from Handshake's RequestToSend names, so they are matched explicitly.
        /// None and XOnXOff fall through to Enum.Parse. Both timeouts are one second.
        /// </summary>
        public static SerialPort CreatePort(PortSettingsModel settings)
        {
            return new SerialPort
            {
                PortName = settings.PortName,
                BaudRate = settings.BaudRate,
                DataBits = settings.DataBits,
                StopBits = (StopBits)Enum.Parse(typeof(StopBits), settings.StopBits),
                Parity = (Parity)Enum.Parse(typeof(Parity), settings.Parity),
                Handshake = settings.Handshake switch
                {
                    "RTS" => Handshake.RequestToSend,
                    "RTSXOnXOff" => Handshake.RequestToSendXOnXOff,
                    _ => (Handshake)Enum.Parse(typeof(Handshake), settings.Handshake)
                },
                ReadTimeout = 1000,
                WriteTimeout = 1000
            };
        }

        public void Start()
        {
            try
            {
                _port.Open();
            }
            catch (Exception)
            {
                OnStatusChanged?.Invoke("Machine Offline");
                return;
            }

            OnStatusChanged?.Invoke("Machine Connected");

            _running = true;
            _reader = new Thread(ReadLoop) { IsBackground = true };
            _reader.Start();
        }

        private void ReadLoop()
        {
            while (_running)
            {
                try
                {
                    var line = _port.ReadLine().Trim();
                    if (line.Length > 0)
                        OnDataReceived?.Invoke(line);
                }
                catch (TimeoutException)
                {
                }
                catch (Exception)
                {
                    if (_running)
                        OnStatusChanged?.Invoke("Machine Offline");
                    return;
                }
            }
        }

        public void Close()
        {
            _running = false;
            _reader?.Join(2000);

            if (_port != null && _port.IsOpen)
                _port.Close();
        }
    }
}
