// Device stand-in for the two-motor power unit: serves one PC at a time on 127.0.0.1 over TCP.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace PowerUnitDevice
{
    public static class Program
    {
        // A device frame goes out this often, whether or not the PC sends anything.
        private const int FramePeriodMs = 25;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out int p) ? p : 6000;
            var unit = new PowerUnit();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"Power unit stand-in listening on 127.0.0.1:{port}");
            Console.WriteLine(PowerUnit.Help);

            var server = new Thread(() => Serve(listener, unit)) { IsBackground = true };
            server.Start();

            // Without a console (stdin closed or empty) the loop ends at once and serving goes on.
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    return;
                }
                string answer = unit.Command(line);
                if (answer.Length > 0)
                {
                    Console.WriteLine(answer);
                }
            }
            server.Join();
        }

        public static void Log(string text)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {text}");
        }

        private static void Serve(TcpListener listener, PowerUnit unit)
        {
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                Log($"PC connected from {client.Client.RemoteEndPoint}");
                try
                {
                    Talk(client.GetStream(), unit);
                }
                catch (Exception exception) when (exception is IOException || exception is SocketException)
                {
                }
                unit.Disconnected();
                Log("PC disconnected; waiting for the next one");
            }
        }

        /// <summary>
        /// Sends a frame every FramePeriodMs until the PC closes the connection or a write fails.
        /// HC_PowerUnit reads only once more than 148 bytes wait, so the stream must not stop.
        /// </summary>
        private static void Talk(NetworkStream stream, PowerUnit unit)
        {
            // Not disposed: the reader thread may set it after this method has left.
            var closed = new ManualResetEventSlim();
            var reader = new Thread(() =>
            {
                ReadFrames(stream, unit);
                closed.Set();
            }) { IsBackground = true };
            reader.Start();

            var clock = Stopwatch.StartNew();
            double last = 0;
            do
            {
                double now = clock.Elapsed.TotalSeconds;
                byte[] frame = unit.NextFrame(now - last);
                last = now;
                stream.Write(frame, 0, frame.Length);
            }
            while (!closed.Wait(FramePeriodMs));
        }

        /// <summary>
        /// Cuts the byte stream into 140-byte PC frames. Bytes before a header are dropped, so a
        /// stream that got out of step finds the next frame again.
        /// </summary>
        private static void ReadFrames(NetworkStream stream, PowerUnit unit)
        {
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            int dropped = 0;
            try
            {
                int count;
                while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(count));
                    while (buffer.Count >= PowerUnit.PcFrameLength)
                    {
                        if (!PowerUnit.StartsWithHeader(buffer))
                        {
                            buffer.RemoveAt(0);
                            dropped++;
                            continue;
                        }
                        if (dropped > 0)
                        {
                            Log($"dropped {dropped} bytes before a PC frame header");
                            dropped = 0;
                        }
                        unit.Apply(buffer.GetRange(0, PowerUnit.PcFrameLength).ToArray());
                        buffer.RemoveRange(0, PowerUnit.PcFrameLength);
                    }
                }
            }
            catch (Exception exception)
                when (exception is IOException || exception is SocketException || exception is ObjectDisposedException)
            {
            }
        }
    }
}
