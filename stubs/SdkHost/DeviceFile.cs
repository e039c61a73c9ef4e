// Part of the stand-in for the frame application and SDK engine: reads the device file that takes
// the place of a real device (format in README.md, "Stand-ins").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SdkHost
{
	/// <summary>A named parameter of the device file: <c>name = value</c> or <c>name = value ; status</c>.</summary>
	public class DeviceParameter
	{
		public DeviceParameter(string name, string value, int? status)
		{
			Name = name;
			Value = value;
			Status = status;
		}

		public string Name { get; }
		/// <summary>The value as text; the manager replaces it on a write.</summary>
		public string Value { get; set; }
		/// <summary>The status, or null when the file gives none.</summary>
		public int? Status { get; set; }
	}

	/// <summary>A register reply: <c>slot index : bytes</c>, or with a selector <c>slot index selector : bytes</c>.</summary>
	public class DeviceRegister
	{
		public DeviceRegister(int slot, int index, byte[] selector, byte[] reply)
		{
			Slot = slot;
			Index = index;
			Selector = selector;
			Reply = reply;
		}

		public int Slot { get; }
		public int Index { get; }
		/// <summary>Null for a plain entry.</summary>
		public byte[] Selector { get; }
		public byte[] Reply { get; }
	}

	public class DeviceFile
	{
		private readonly List<DeviceParameter> parameters = new List<DeviceParameter>();
		private readonly Dictionary<string, DeviceParameter> byName = new Dictionary<string, DeviceParameter>(StringComparer.Ordinal);
		private readonly List<DeviceRegister> registers = new List<DeviceRegister>();

		/// <summary>Named parameters in file order (a repeated name keeps its first place, last value).</summary>
		public IList<DeviceParameter> Parameters => parameters.AsReadOnly();
		/// <summary>Register entries in file order.</summary>
		public IList<DeviceRegister> Registers => registers.AsReadOnly();

		public static DeviceFile Load(string path) => Parse(File.ReadAllText(path), path);

		public static DeviceFile Parse(string text, string sourceName = "device file")
		{
			var file = new DeviceFile();
			var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				int hash = line.IndexOf('#');
				if (hash >= 0) line = line.Substring(0, hash);
				line = line.Trim();
				if (line.Length == 0) continue;
				try
				{
					file.ParseLine(line);
				}
				catch (FormatException ex)
				{
					throw new FormatException(string.Format("{0}({1}): {2}", sourceName, i + 1, ex.Message), ex);
				}
			}
			return file;
		}

		public DeviceParameter GetParameter(string name)
		{
			DeviceParameter p;
			return name != null && byName.TryGetValue(name, out p) ? p : null;
		}

		/// <summary>
		/// The reply to a read of (slot, index): the selector entry whose selector is the longest
		/// prefix of <paramref name="lastWriteToSlot"/>, else the plain entry, else null.
		/// </summary>
		public byte[] FindReply(int slot, int index, byte[] lastWriteToSlot)
		{
			DeviceRegister best = null, plain = null;
			foreach (var r in registers)
			{
				if (r.Slot != slot || r.Index != index) continue;
				if (r.Selector == null)
					plain = r;
				else if (lastWriteToSlot != null && StartsWith(lastWriteToSlot, r.Selector)
					&& (best == null || r.Selector.Length >= best.Selector.Length))
					best = r;
			}
			return best != null ? best.Reply : plain?.Reply;
		}

		public static string ToHex(byte[] bytes)
		{
			var sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				if (sb.Length > 0) sb.Append(' ');
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		private static bool StartsWith(byte[] data, byte[] prefix)
		{
			if (prefix.Length > data.Length) return false;
			for (int i = 0; i < prefix.Length; i++)
				if (data[i] != prefix[i]) return false;
			return true;
		}

		private void ParseLine(string line)
		{
			int eq = line.IndexOf('=');
			int colon = line.IndexOf(':');
			if (eq > 0 && (colon < 0 || eq < colon))
				ParseParameter(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
			else if (colon > 0)
				ParseRegister(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
			else
				throw new FormatException("expected 'name = value' or 'slot index : bytes': " + line);
		}

		private void ParseParameter(string name, string rest)
		{
			if (name.Length == 0) throw new FormatException("parameter without a name");
			string value = rest;
			int? status = null;
			int semi = rest.LastIndexOf(';');
			int st;
			if (semi >= 0 && int.TryParse(rest.Substring(semi + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out st))
			{
				value = rest.Substring(0, semi).Trim();
				status = st;
			}

			DeviceParameter p;
			if (byName.TryGetValue(name, out p))
			{
				p.Value = value;
				p.Status = status;
			}
			else
			{
				p = new DeviceParameter(name, value, status);
				byName.Add(name, p);
				parameters.Add(p);
			}
		}

		private void ParseRegister(string address, string data)
		{
			var parts = address.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 2 && parts.Length != 3)
				throw new FormatException("expected 'slot index [selector]' before ':': " + address);
			int slot = ParseNumber(parts[0]);
			int index = ParseNumber(parts[1]);
			byte[] selector = parts.Length == 3 ? ParseHex(parts[2]) : null;
			byte[] reply = ParseHex(data);
			// A repeated address replaces the earlier entry.
			registers.RemoveAll(r => r.Slot == slot && r.Index == index && SameBytes(r.Selector, selector));
			registers.Add(new DeviceRegister(slot, index, selector, reply));
		}

		private static bool SameBytes(byte[] a, byte[] b)
		{
			if (a == null || b == null) return a == b;
			return a.Length == b.Length && StartsWith(a, b);
		}

		private static int ParseNumber(string s)
		{
			int n;
			bool ok = s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
				? int.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n)
				: int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n);
			if (!ok) throw new FormatException("not a number: " + s);
			return n;
		}

		/// <summary>Hex bytes separated by white space; a token may hold several bytes ("14810001").</summary>
		private static byte[] ParseHex(string s)
		{
			var bytes = new List<byte>();
			foreach (var token in s.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string t = token.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? token.Substring(2) : token;
				if (t.Length == 0 || t.Length % 2 != 0) throw new FormatException("odd or empty hex: " + token);
				for (int i = 0; i < t.Length; i += 2)
				{
					byte b;
					if (!byte.TryParse(t.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
						throw new FormatException("not hex: " + token);
					bytes.Add(b);
				}
			}
			return bytes.ToArray();
		}
	}
}
