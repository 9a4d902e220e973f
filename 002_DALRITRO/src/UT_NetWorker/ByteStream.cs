/*
 * Binary message buffer that either reads a given byte array or writes into a growing memory
 * stream; Open picks the mode by whether a buffer is set. Create closes any previous streams
 * before switching to new data. Multi-byte numbers go through BitConverter with their bytes
 * reversed, so on little-endian machines they travel most significant byte first. Strings carry a
 * 16-bit length prefix and byte arrays a 32-bit one.
 */
using System;
using System.IO;
using System.Text;
namespace UT_NetWorker{
public class ByteStream {
	public object UserData;
	private byte[] m_dataBuffer;
	protected MemoryStream m_stream;
	protected BinaryWriter m_writer;
	protected BinaryReader m_reader;
	private bool m_isRead;
	public ByteStream(){
		
	}
	public byte[] dataBuffer {
		get {
			return m_dataBuffer;
		}
	}
	public bool isRead{
		get{
			return m_isRead;
		}
	}
	
	public void Create(byte[] dataBuffer,object userData=null){
		Close();
		UserData = userData;
		m_dataBuffer = dataBuffer;
		Open();
	}
	/// <summary>
	/// A null buffer means write mode. m_isRead tells callers which mode was opened.
	/// </summary>
	public void Open(){
		if (m_dataBuffer != null) {
			m_stream = new MemoryStream (m_dataBuffer);
			m_reader = new BinaryReader (m_stream,Encoding.UTF8);
			m_isRead = true;
		} else {
			m_stream = new MemoryStream ();
			m_writer = new BinaryWriter (m_stream,Encoding.UTF8);
			m_isRead = false;
		}
	}
	public void Close(){
		if (m_writer != null) {
			m_writer.Close ();
			m_writer = null;
		}
		if (m_reader != null) {
			m_reader.Close ();
			m_reader= null;
		}
		if (m_stream != null) {
			m_stream.Close ();
			m_stream = null;
		}
	}
	/// <summary>
	/// Copies length bytes from start in reverse order, or returns null when the range runs past
	/// the end. For example, {1,2,3,4} with start 1 and length 2 gives {3,2}.
	/// </summary>
	protected static byte[] GetBytes(ref byte[] byteBuffer,int start,int length){
		if( start+length <= byteBuffer.Length ){
			byte[] data = new byte[length];
			for (int i=0; i < length; i++) {
				data[i] = byteBuffer[start+length-i-1];
			}
			return data;
		}
		return null;
	}
	
	/// <summary>
	/// Writes the bytes last to first. It does nothing in read mode.
	/// </summary>
	protected void WriteBuffer(byte[] dataBuffer){
		if (m_writer != null) {
			int length = dataBuffer.Length;
			for (int i=length-1; i>=0; i--) {
				m_writer.Write (dataBuffer[i]);
			}
		}
	}
	public void WriteBoolean(bool v){
		m_writer.Write (v);
	}
	public void WriteByte(byte v){
		m_writer.Write (v);
	}
	public void WriteSByte(sbyte v){
		m_writer.Write (v);
	}
	public void WriteShort(short v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteUShort(ushort v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteInt(int v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteUInt(uint v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteLong(long v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteULong(ulong v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteFloat(float v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteDouble(double v){
		WriteBuffer (BitConverter.GetBytes (v));
	}
	public void WriteString(string v){
		byte[] data = Encoding.UTF8.GetBytes (v);
		// The prefix is the UTF-8 byte count cast to short, not the character count.
		WriteShort ((short)data.Length);
		m_writer.Write (data);
	}
	public void WriteBytes(byte[] v){
		WriteInt (v.Length);
		m_writer.Write (v);
	}
	
	/// <summary>
	/// Reads length bytes and reverses them back into BitConverter order, undoing WriteBuffer.
	/// </summary>
	protected byte[] ReadBuffer(int length){
		if (m_reader != null) {
			byte[] dataBuffer = m_reader.ReadBytes(length);
			byte[] result = new byte[length];
			for( int i=0;i<length;i++ ){
				result[i] = dataBuffer[length-i-1];
			}
			return result;
		}
		return null;
	}
	public byte ReadByte(){
		return m_reader.ReadByte ();
	}
	public sbyte ReadSByte(){
		return m_reader.ReadSByte ();
	}
	public bool ReadBoolean(){
		return m_reader.ReadBoolean ();
	}
	public short ReadShort(){
		return BitConverter.ToInt16 (ReadBuffer(2), 0);
	}
	public ushort ReadUShort(){
		return BitConverter.ToUInt16 (ReadBuffer(2), 0);
	}
	public int ReadInt(){
		return BitConverter.ToInt32 (ReadBuffer(4), 0);
	}
	public uint ReadUInt(){
		return BitConverter.ToUInt32 (ReadBuffer(4), 0);
	}
	public long ReadLong(){
		return BitConverter.ToInt64 (ReadBuffer(8), 0);
	}
	public ulong ReadULong(){
		return BitConverter.ToUInt64 (ReadBuffer(8), 0);
	}
	public float ReadFloat(){
		return BitConverter.ToSingle (ReadBuffer(4), 0);
	}
	public double ReadDouble(){
		return BitConverter.ToDouble (ReadBuffer(8), 0);
	}
	public string ReadString(){
		// Reads the 16-bit byte-count prefix written by WriteString, then decodes that many bytes
		// as UTF-8.
		short length = ReadShort ();
		byte[] dataBuffer = new byte[length];
		dataBuffer = m_reader.ReadBytes (length);
		return Encoding.UTF8.GetString (dataBuffer);
	}
	public byte[] ReadBytes(){
		int length = ReadInt ();
		return m_reader.ReadBytes (length);
	}
	/// <summary>
	/// The flush pushes buffered writer bytes into the stream so ToArray sees everything written.
	/// </summary>
	public byte[] ToBytes(){
		if (m_writer != null) {
			m_writer.Flush();
		}
		return m_stream.ToArray ();
	}
	/// <summary>
	/// Only moves the write position. In read mode the call has no effect.
	/// </summary>
	public void Seek(int offset, SeekOrigin origin){
		if (m_writer != null) {
			m_writer.Seek(offset,origin);		
		}
	}
}
}
