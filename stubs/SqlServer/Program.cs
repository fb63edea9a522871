// Stand-in for SQL Server, which can't be had on this machine; not part of SketchPad itself.
// A small TDS server (Microsoft's open specification MS-TDS) on 127.0.0.1 that serves what the
// back ends' SqlConnection sends: PRELOGIN without encryption, LOGIN7, SQL batches, RPC requests
// (sp_executesql and stored procedure calls) and transaction requests. Each client connection gets
// a MariaDB connection in sql_mode 'MSSQL', with the login's user, password and database, and
// MariaDB does the work; only the T-SQL that this mode doesn't take is rewritten here.
// Usage: mono SqlServer.exe PORT "MariaDB connection string without user, password or database"
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MySqlConnector;

namespace SketchPad.Stubs
{
	public static class SqlServer
	{
		internal static string MariaDb;

		public static void Main(string[] args)
		{
			MariaDb = args[1];
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			// The listener is bound to the loopback address only, so unlike SQL Server it takes no
			// connections from other machines.
			listener.Start();
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(new Session(client).Run) { IsBackground = true }.Start();
			}
		}
	}

	internal class Session
	{
		private readonly TcpClient _client;
		private readonly Stream _net;
		private readonly MemoryStream _buffer = new MemoryStream();
		private readonly BinaryWriter _out;
		private MySqlConnection _db;
		private int _packetSize = 4096;
		private long _transaction;

		public Session(TcpClient client)
		{
			_client = client;
			_net = client.GetStream();
			_out = new BinaryWriter(_buffer);
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] message;
				while ((message = Receive(out type)) != null)
				{
					BinaryReader r = new BinaryReader(new MemoryStream(message));
					switch (type)
					{
						case 0x12: _out.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 6, 0x40, 0, 0, 2 }); break;
						case 0x10: Login(message); break;
						case 0x01: SkipHeaders(r); Execute(Chars(r, (message.Length - (int) r.BaseStream.Position) / 2), new List<MySqlParameter>(), 0xFD); break;
						case 0x03: Rpc(r); break;
						case 0x0E: Transaction(r); break;
						// SQL Server stops the running request on an attention. Here each request
						// runs to its end before the next message is read, so an attention is only
						// answered with a DONE and cancels nothing.
						case 0x06: Done(0xFD, 0x20, 0); break;
					}
					Send();
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
			finally
			{
				if (_db != null) _db.Dispose();
				_client.Close();
			}
		}

		private byte[] Receive(out byte type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			do
			{
				if (!ReadFully(header)) return null;
				byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
				if (!ReadFully(body)) return null;
				message.Write(body, 0, body.Length);
			} while ((header[1] & 1) == 0);
			type = header[0];
			return message.ToArray();
		}

		private bool ReadFully(byte[] buffer)
		{
			for (int done = 0, n; done < buffer.Length; done += n)
				if ((n = _net.Read(buffer, done, buffer.Length - done)) <= 0) return false;
			return true;
		}

		/// <summary>
		/// Sends what was written as one tabular result, split into packets of the agreed size.
		/// </summary>
		private void Send()
		{
			byte[] data = _buffer.ToArray();
			_buffer.SetLength(0);
			int offset = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(_packetSize - 8, data.Length - offset);
				bool last = offset + n == data.Length;
				_net.Write(new byte[] { 4, (byte) (last ? 1 : 0), (byte) ((n + 8) >> 8), (byte) (n + 8), 0, 0, id++, 0 }, 0, 8);
				_net.Write(data, offset, n);
				offset += n;
			} while (offset < data.Length);
		}

		private void Login(byte[] m)
		{
			_packetSize = BitConverter.ToInt32(m, 8) > 0 ? BitConverter.ToInt32(m, 8) : 4096;
			byte[] password = new byte[BitConverter.ToUInt16(m, 46) * 2];
			for (int i = 0; i < password.Length; i++)
			{
				int b = m[BitConverter.ToUInt16(m, 44) + i] ^ 0xA5;
				password[i] = (byte) ((b >> 4) | (b << 4));
			}
			string database = Field(m, 68);
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(SqlServer.MariaDb);
			builder.UserID = Field(m, 40);
			builder.Password = Encoding.Unicode.GetString(password);
			builder.Database = database;
			try
			{
				_db = new MySqlConnection(builder.ConnectionString);
				_db.Open();
				Command("SET sql_mode='MSSQL'");
			}
			catch (MySqlException e)
			{
				Error(18456, e.Message);
				Done(0xFD, 2, 0);
				return;
			}
			Token(0xE3, new byte[] { 1 }, BVarchar(database), BVarchar(""));
			Token(0xE3, new byte[] { 7, 5 }, TdsType.ServerCollation, new byte[] { 0 });
			Token(0xE3, new byte[] { 4 }, BVarchar(_packetSize.ToString()), BVarchar("4096"));
			Token(0xAD, new byte[] { 1, 0x74, 0, 0, 4 }, BVarchar("SQL Server stand-in"), new byte[] { 10, 0, 6, 0x40 });
			Done(0xFD, 0, 0);
		}

		private static string Field(byte[] m, int at)
		{
			return Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
		}

		private void Rpc(BinaryReader r)
		{
			SkipHeaders(r);
			ushort nameLength = r.ReadUInt16();
			string procedure = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : Chars(r, nameLength);
			r.ReadUInt16();
			List<MySqlParameter> parameters = new List<MySqlParameter>();
			List<TdsType> types = new List<TdsType>();
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				string name = Chars(r, r.ReadByte());
				byte status = r.ReadByte();
				TdsType type = TdsType.Read(r);
				parameters.Add(new MySqlParameter(name, type.ReadValue(r)));
				parameters[parameters.Count - 1].Direction = (status & 1) != 0 ? ParameterDirection.Output : ParameterDirection.Input;
				types.Add(type);
			}
			bool ok = procedure == "sp_executesql" ? Execute((string) parameters[0].Value, parameters.Skip(2).ToList(), 0xFF) : Call(procedure, parameters);
			_out.Write((byte) 0x79);
			_out.Write(ok ? 0 : 1);
			for (int i = 0; ok && i < parameters.Count; i++)
			{
				if (parameters[i].Direction != ParameterDirection.Output) continue;
				_out.Write((byte) 0xAC);
				_out.Write((ushort) i);
				_out.Write(BVarchar(parameters[i].ParameterName));
				_out.Write((byte) 1);
				_out.Write(0);
				_out.Write((ushort) 1);
				types[i].WriteInfo(_out);
				types[i].WriteValue(_out, parameters[i].Value);
			}
			Done(0xFE, (ushort) (ok ? 0 : 2), 0);
		}

		/// <summary>
		/// Calls a MariaDB procedure; its output arguments get their values back.
		/// </summary>
		private bool Call(string procedure, IEnumerable<MySqlParameter> arguments)
		{
			MySqlCommand call = new MySqlCommand(procedure.Replace("[", "").Replace("]", ""), _db);
			call.CommandType = CommandType.StoredProcedure;
			call.Parameters.AddRange(arguments.ToArray());
			try
			{
				call.ExecuteNonQuery();
				return true;
			}
			catch (MySqlException e)
			{
				Error(e.Number, e.Message);
				return false;
			}
		}

		/// <summary>
		/// EXEC @status = procedure @name = @value [OUTPUT], ...: calls the procedure with the values
		/// of the batch's parameters and hands its outputs back to them; the status is 0.
		/// </summary>
		private bool Exec(Match exec, List<MySqlParameter> parameters)
		{
			Dictionary<MySqlParameter, MySqlParameter> arguments = new Dictionary<MySqlParameter, MySqlParameter>();
			foreach (Match a in Regex.Matches(exec.Groups[3].Value, @"(@\w+)\s*=\s*(@\w+)(\s+OUTPUT)?", RegexOptions.IgnoreCase))
			{
				MySqlParameter value = parameters.First(p => p.ParameterName == a.Groups[2].Value);
				MySqlParameter argument = new MySqlParameter(a.Groups[1].Value, value.Value);
				argument.Direction = a.Groups[3].Success ? ParameterDirection.Output : ParameterDirection.Input;
				arguments.Add(argument, value);
			}
			if (!Call(exec.Groups[2].Value, arguments.Keys)) return false;
			foreach (KeyValuePair<MySqlParameter, MySqlParameter> a in arguments)
				if (a.Key.Direction == ParameterDirection.Output) a.Value.Value = a.Key.Value;
			// SQL Server sets the status variable to the procedure's RETURN value; this stub
			// always sets it to 0.
			if (exec.Groups[1].Success) parameters.First(p => p.ParameterName == exec.Groups[1].Value).Value = 0;
			return true;
		}

		private void Transaction(BinaryReader r)
		{
			SkipHeaders(r);
			ushort request = r.ReadUInt16();
			byte[] none = new byte[] { 0 };
			if (request == 5)
			{
				Command("START TRANSACTION");
				_transaction++;
				Token(0xE3, new byte[] { 8, 8 }, BitConverter.GetBytes(_transaction), none);
			}
			else
			{
				Command(request == 7 ? "COMMIT" : "ROLLBACK");
				Token(0xE3, new byte[] { (byte) (request == 7 ? 9 : 10) }, none, new byte[] { 8 }, BitConverter.GetBytes(_transaction));
			}
			Done(0xFD, 0, 0);
		}

		/// <summary>
		/// Runs T-SQL one statement at a time, as T-SQL needs no separator between statements;
		/// each statement ends in a DONE token (or DONEINPROC inside sp_executesql) with its row count.
		/// </summary>
		private bool Execute(string sql, List<MySqlParameter> parameters, byte doneToken)
		{
			// SQL Server parses a whole batch. Here a new statement starts only where a line
			// begins with SELECT, INSERT, UPDATE, DELETE or EXEC, so statements that share a line,
			// or that begin with another word, run as one command.
			string[] statements = Regex.Split(sql, @"^(?=(?:SELECT|INSERT|UPDATE|DELETE|EXEC)\b)", RegexOptions.Multiline | RegexOptions.IgnoreCase)
				.Where(s => s.Trim().Length > 0).ToArray();
			MySqlCommand command = new MySqlCommand("", _db);
			command.Parameters.AddRange(parameters.Select(p => new MySqlParameter(p.ParameterName, p.Value)).ToArray());
			for (int i = 0; i < statements.Length; i++)
			{
				ushort more = (ushort) (doneToken == 0xFF || i < statements.Length - 1 ? 1 : 0);
				Match exec = Regex.Match(statements[i], @"^\s*EXEC\s+(?:(@\w+)\s*=\s*)?(\S+)(.*)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
				if (exec.Success)
				{
					if (!Exec(exec, parameters)) return Failed(doneToken);
					Done(doneToken, more, 0);
					continue;
				}
				command.CommandText = Rewrite(statements[i]);
				try
				{
					using (MySqlDataReader reader = command.ExecuteReader())
					{
						long count = reader.FieldCount > 0 ? Rows(reader) : reader.RecordsAffected;
						Done(doneToken, (ushort) (0x10 | more), count);
					}
				}
				catch (MySqlException e)
				{
					Error(e.Number, e.Message);
					return Failed(doneToken);
				}
			}
			return true;
		}

		private bool Failed(byte doneToken)
		{
			Done(doneToken, (ushort) (2 | (doneToken == 0xFF ? 1 : 0)), 0);
			return false;
		}

		/// <summary>
		/// What MariaDB's MSSQL mode doesn't take. CONVERT(Int, x) goes through an 11-character
		/// string, so that MariaDB gives the result the width of an int (see TdsType.Of).
		/// </summary>
		private static string Rewrite(string sql)
		{
			sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\(\)", "LAST_INSERT_ID()", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"@@ROWCOUNT\b", "ROW_COUNT()", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bCONVERT\(Int,\s*([^()]*(?:\([^()]*\))?)\)", "CAST(CAST($1 AS CHAR(11)) AS SIGNED)", RegexOptions.IgnoreCase);
			return Regex.Replace(sql, @"^\s*DELETE\s+(?!FROM\b)", "DELETE FROM ", RegexOptions.IgnoreCase);
		}

		private long Rows(MySqlDataReader reader)
		{
			var columns = reader.GetColumnSchema();
			TdsType[] types = columns.Select(TdsType.Of).ToArray();
			_out.Write((byte) 0x81);
			_out.Write((ushort) columns.Count);
			for (int i = 0; i < columns.Count; i++)
			{
				_out.Write(0);
				_out.Write((ushort) 1);
				types[i].WriteInfo(_out);
				_out.Write(BVarchar(columns[i].ColumnName));
			}
			long count = 0;
			for (; reader.Read(); count++)
			{
				_out.Write((byte) 0xD1);
				for (int i = 0; i < types.Length; i++)
					types[i].WriteValue(_out, reader.GetValue(i));
			}
			return count;
		}

		private void Command(string sql)
		{
			new MySqlCommand(sql, _db).ExecuteNonQuery();
		}

		/// <summary>
		/// The error sent to the client carries MariaDB's error number and message, not the numbers
		/// SQL Server would give for the same fault.
		/// </summary>
		private void Error(int number, string message)
		{
			Console.Error.WriteLine("MariaDB error {0}: {1}", number, message);
			byte[] text = Encoding.Unicode.GetBytes(message);
			Token(0xAA, BitConverter.GetBytes(number), new byte[] { 1, 16 }, BitConverter.GetBytes((ushort) (text.Length / 2)), text,
				BVarchar("SqlServer"), BVarchar(""), BitConverter.GetBytes(1));
		}

		private void Done(byte token, ushort status, long count)
		{
			_out.Write(token);
			_out.Write(status);
			_out.Write((ushort) 0);
			_out.Write(count);
		}

		private void Token(byte token, params byte[][] parts)
		{
			_out.Write(token);
			_out.Write((ushort) parts.Sum(p => p.Length));
			foreach (byte[] part in parts) _out.Write(part);
		}

		private static byte[] BVarchar(string s)
		{
			return new[] { (byte) s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
		}

		private static void SkipHeaders(BinaryReader r)
		{
			r.BaseStream.Position = r.ReadUInt32();
		}

		internal static string Chars(BinaryReader r, int count)
		{
			return Encoding.Unicode.GetString(r.ReadBytes(count * 2));
		}
	}

	/// <summary>
	/// A TDS TYPE_INFO of the types the back ends send and read: INTN, BITN, FLTN, DECIMALN,
	/// NUMERICN, NVARCHAR and NCHAR.
	/// </summary>
	internal class TdsType
	{
		internal static readonly byte[] ServerCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private byte _code, _length, _precision, _scale;
		private ushort _maxLength;
		private byte[] _collation;

		public static TdsType Read(BinaryReader r)
		{
			TdsType t = new TdsType { _code = r.ReadByte() };
			switch (t._code)
			{
				case 0x26: case 0x68: case 0x6D: t._length = r.ReadByte(); break;
				case 0x6A: case 0x6C: t._length = r.ReadByte(); t._precision = r.ReadByte(); t._scale = r.ReadByte(); break;
				case 0xE7: case 0xEF: t._maxLength = r.ReadUInt16(); t._collation = r.ReadBytes(5); break;
				// A parameter of any other type throws, which ends the session through Run's
				// catch; SQL Server accepts many more parameter types.
				default: throw new NotSupportedException("TDS type 0x" + t._code.ToString("X2"));
			}
			return t;
		}

		/// <summary>
		/// MariaDB gives every integer expression 64 bits; one no wider than an int's 11
		/// characters goes out as int, as SQL Server would type it.
		/// </summary>
		public static TdsType Of(DbColumn column)
		{
			Type type = column.DataType;
			// Every string column goes out as an nvarchar of 8000 bytes whatever its real length,
			// and every decimal with precision 38. SQL Server reports each column's own length and
			// precision.
			if (type == typeof(string)) return new TdsType { _code = 0xE7, _maxLength = 8000, _collation = ServerCollation };
			if (type == typeof(double) || type == typeof(float)) return new TdsType { _code = 0x6D, _length = 8 };
			if (type == typeof(decimal)) return new TdsType { _code = 0x6A, _length = 17, _precision = 38, _scale = (byte) (column.NumericScale ?? 0) };
			if (type == typeof(bool)) return new TdsType { _code = 0x68, _length = 1 };
			if (type != typeof(long) && type != typeof(ulong) || column.ColumnSize <= 11) return new TdsType { _code = 0x26, _length = 4 };
			return new TdsType { _code = 0x26, _length = 8 };
		}

		public object ReadValue(BinaryReader r)
		{
			if (_collation != null)
			{
				byte[] chars = _maxLength == 0xFFFF ? ReadPlp(r) : ReadChunk(r, r.ReadUInt16());
				return chars == null ? (object) DBNull.Value : Encoding.Unicode.GetString(chars);
			}
			int n = r.ReadByte();
			if (n == 0) return DBNull.Value;
			byte[] b = r.ReadBytes(n);
			switch (_code)
			{
				case 0x26: return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b, 0) : n == 4 ? BitConverter.ToInt32(b, 0) : (object) BitConverter.ToInt64(b, 0);
				case 0x68: return b[0] != 0;
				case 0x6D: return n == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
				default: return new decimal(BitConverter.ToInt32(b, 1), n > 5 ? BitConverter.ToInt32(b, 5) : 0, n > 9 ? BitConverter.ToInt32(b, 9) : 0, b[0] == 0, _scale);
			}
		}

		private static byte[] ReadChunk(BinaryReader r, ushort length)
		{
			return length == 0xFFFF ? null : r.ReadBytes(length);
		}

		/// <summary>
		/// A (max) value: its total length, then chunks that each give their length, then a zero.
		/// </summary>
		private static byte[] ReadPlp(BinaryReader r)
		{
			if (r.ReadUInt64() == ulong.MaxValue) return null;
			MemoryStream value = new MemoryStream();
			for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
				value.Write(r.ReadBytes((int) chunk), 0, (int) chunk);
			return value.ToArray();
		}

		public void WriteInfo(BinaryWriter w)
		{
			w.Write(_code);
			if (_collation != null)
			{
				w.Write(_maxLength);
				w.Write(_collation);
				return;
			}
			w.Write(_length);
			if (_code == 0x6A || _code == 0x6C)
			{
				w.Write(_precision);
				w.Write(_scale);
			}
		}

		public void WriteValue(BinaryWriter w, object value)
		{
			if (_collation != null)
			{
				byte[] chars = value is DBNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
				w.Write(chars == null ? (ushort) 0xFFFF : (ushort) chars.Length);
				if (chars != null) w.Write(chars);
				return;
			}
			if (value == null || value is DBNull)
			{
				w.Write((byte) 0);
				return;
			}
			switch (_code)
			{
				case 0x26: w.Write(_length); w.Write(BitConverter.GetBytes(Convert.ToInt64(value)), 0, _length); break;
				case 0x68: w.Write((byte) 1); w.Write(Convert.ToBoolean(value)); break;
				case 0x6D:
					w.Write(_length);
					if (_length == 4) w.Write(Convert.ToSingle(value));
					else w.Write(Convert.ToDouble(value));
					break;
				default:
					decimal d = Convert.ToDecimal(value);
					decimal mantissa = Math.Abs(d);
					for (int i = 0; i < _scale; i++) mantissa *= 10;
					int[] bits = decimal.GetBits(decimal.Round(mantissa));
					w.Write((byte) 17);
					w.Write((byte) (d < 0 ? 0 : 1));
					w.Write(bits[0]);
					w.Write(bits[1]);
					w.Write(bits[2]);
					w.Write(0);
					break;
			}
		}
	}
}
