// Stand-in for Unity's UnityEngine.TextAsset: a text file's contents, given by whoever makes it.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;
		readonly byte[] m_Bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? "";
			m_Bytes = Encoding.UTF8.GetBytes(m_Text);
		}

		public TextAsset(byte[] bytes)
		{
			m_Bytes = bytes ?? new byte[0];
			m_Text = Encoding.UTF8.GetString(m_Bytes);
		}

		public string text { get { return m_Text; } }
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public override string ToString() { return m_Text; }
	}
}
