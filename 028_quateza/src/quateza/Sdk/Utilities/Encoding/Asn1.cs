/*
 * Parses and builds tag-length-value byte encodings in the style of DER, where each element may
 * hold child elements. The byte-array constructor reads the tag, the short- or long-form length
 * and the content. When the tag has bit 0x20 set, it passes the content to Decode, which uses
 * DecodeTLV to read each child, adds it through Add, and recurses into any constructed child.
 * GetBytes works in the other direction: it concatenates the children's encodings, or uses the
 * stored content, and writes the tag and the shortest length form in front. Value, Equals,
 * SaveToFile and ToString all rely on GetBytes.
 */
using System;


namespace quateza.Sdk.Utilities.Encoding
{
	/// <summary>
	/// Holds one element: a single-byte tag, its content bytes and an optional list of child
	/// elements. A constructed element parsed from bytes keeps both its raw content and its parsed
	/// children.
	/// </summary>
	public class Asn1
	{
		// ***************************************************
		// Private fields
		// ***************************************************

		private readonly byte mTag;
		/// <summary>
		/// Created by Add on first use; while it is null, Count reports 0 and the indexers return
		/// null.
		/// </summary>
		private System.Collections.ArrayList mElements;
		/// <summary>
		/// Raw content bytes. It stays null for an element built from children until GetBytes
		/// caches their concatenated encoding here.
		/// </summary>
		private byte[] mValue = null;

		// ***************************************************
		// Constructors
		// ***************************************************
		public Asn1(byte tag, byte[] data)
		{
			mTag=tag;
			mValue=data;
		}

		/// <summary>
		/// Expects at least two bytes: data[0] is the tag and data[1] the length byte. For example,
		/// 30 82 01 00 … gives two length bytes, a length of 0x0100 = 256, and content starting at
		/// offset 4.
		/// </summary>
		public Asn1(byte[] data)
		{				
			mTag=data[0];
			int length=0;				
			int data_len=data[1];				

			if(data_len>0x80)
			{
				// RFC
				length=data_len-0x80;
				// Allowing at most 4 length bytes keeps len within a long. The bounds check that
				// follows means the value fits in an int before the cast.
				if(length>4 || length>data.Length-2)
					throw new System.ArgumentException("Invalid ASN.1 length");
				long len=0;
				for(int i=0; i<length;i++) 
				{
					len*=256;
					len+=data[i+2];
				}
				if(len>data.Length-2-length)
					throw new System.ArgumentException("Invalid ASN.1 length");
				data_len=(int)len;
			}
			else if(data_len==0x80)
			{					
				throw new System.NotSupportedException("Indefinite length is not supported");
			}
			// In short form, length stays 0, so this only checks that data_len content bytes
			// follow the two-byte header.
			if(data_len>data.Length-2-length)
				throw new System.ArgumentException("Invalid ASN.1 length");
			mValue=new byte[data_len];
			System.Buffer.BlockCopy(data, 2+length, mValue, 0, data_len);

			// Bit 0x20 marks a constructed element. Its children are parsed from the first content
			// byte to the end of its content.
			if((mTag & 0x20)==0x20)
			{
				// nP starts at the first content byte, and Decode stops at the end of this
				// element's content.
				int nP=2+length;
				Decode(data, ref nP, nP+data_len);
			}
		}

		// ***************************************************
		// Public properties  
		// ***************************************************
		public int Count
		{
			get
			{
				if(mElements==null)
					return 0;

				return mElements.Count;
			}		
		}
		public int Length
		{	
			get
			{
                if (mValue == null)
                {
                    return 0;
                }
				return mValue.Length;
			}
		}
		
		public byte Tag
		{
			get
			{		
				return mTag;
			}
		}
		
		/// <summary>
		/// The getter returns a copy, so callers cannot change the stored content. The setter also
		/// stores a copy and ignores null.
		/// </summary>
		public byte[] Value
		{
			get
			{							
				// An element built only from children has no content yet. GetBytes then caches
				// their concatenated encoding in mValue; with no children either, it is empty.
				if(mValue==null)
					GetBytes();

				return mValue==null ? new byte[0] : (byte[])mValue.Clone();
			}
			set
			{	
                if (value != null)
                {
                    mValue = (byte[])value.Clone();
                }
			}
		}

		// Get Element from Collection 
		public Asn1 this[int index]
		{
			get
			{
				try
				{
					// A negative index makes the ArrayList throw, and the catch turns that into
					// null.
					if(mElements==null || index >= mElements.Count)
						return null;
					return (Asn1)mElements[index];
				} 
				catch (System.ArgumentOutOfRangeException)
				{
					return null;
				}
			}
		}
		// ***************************************************
		// Public methods   
		// ***************************************************

		/// <summary>
		/// Add a element 'Asn1' to Collection
		/// </summary>
		public Asn1 Add(Asn1 asn1)
		{		
			// A null argument is ignored and returned as is, so callers can write parent.Add(new
			// Asn1(...)) and keep using the result.
			if(asn1 != null)
			{
				if(mElements == null)
					mElements = new System.Collections.ArrayList();
				mElements.Add(asn1);
			}
			return asn1;
		}

		public bool CompareValue(byte[] value)
		{
			// Compares only the content bytes, not the tag or the length header.
			return Equals(Value, value);
		}

		/// <summary>
		/// Returns the child only if its tag matches anTag, so callers can check both position and
		/// type in one call.
		/// </summary>
		public Asn1 Element(int index, byte anTag)
		{
			try
			{
				if(mElements ==null || index >= mElements.Count)
					return null;
				Asn1 asn1 = (Asn1)mElements[index];
				return (asn1.Tag == anTag) ? asn1 : null;
			} 
			catch (System.ArgumentOutOfRangeException)
			{
				return null;
			}
		}

		/// <summary>
		/// Unlike CompareValue, this compares the whole encoding, including the tag and length
		/// bytes.
		/// </summary>
		public bool Equals(byte[] asn1)
		{
			return Equals(GetBytes(), asn1);
		}

		public virtual byte[] GetBytes()
		{		
			byte[] temp = null;
			// If there are children, they take precedence: the content is rebuilt from them even
			// when mValue is already set.
			if(Count>0)
			{
				int nLength = 0;
				System.Collections.ArrayList temporal=new System.Collections.ArrayList();
				// Calculadamos la lonngitud del hijo
				foreach(Asn1 elem in mElements)
				{
					byte[] buffer=elem.GetBytes();
					temporal.Add(buffer);
					nLength+=buffer.Length;
				}
				// Lo copiamos... uno detrás de otro
				temp=new byte[nLength];
				int pos=0;
				for(int i=0; i<mElements.Count;i++)
				{
					byte[] buffer=(byte[])temporal[i];
					System.Buffer.BlockCopy(buffer, 0, temp, pos, buffer.Length);
					pos+=buffer.Length;						
				}				
			}
			else if(mValue != null)
				temp=mValue;

			byte[] buff=null;
			int length = 0;

			// Calculamos el tamaño... según el contenido
			if(temp != null)
			{				
				length = temp.Length;

				// Content of up to 127 bytes uses one length byte. Longer content uses 0x81–0x84
				// followed by a big-endian byte count. For example, 300 bytes gives 0x82 0x01 0x2C
				// and a 4-byte header.
				if(length>0x7F)
				{
					if(length<=0xFF)// 1 byte
					{
						buff = new byte[3+length];
						System.Buffer.BlockCopy(temp, 0, buff, 3, length);
						length=0x81;
						buff[2]=(byte)(temp.Length);
					}
					else if(length<=0xFFFF) // 2 bytes
					{
						buff = new byte[4+length];
						System.Buffer.BlockCopy(temp, 0, buff, 4, length);				
						length=0x82;
						buff[2]=(byte)(temp.Length>>8);
						buff[3]=(byte)(temp.Length);
					}
					else if(length<=0xFFFFFF) // 3 bytes
					{
						buff = new byte[5+length];
						System.Buffer.BlockCopy(temp, 0, buff, 5, length);				
						length=0x83;
						buff[2]=(byte)(temp.Length>>16);
						buff[3]=(byte)(temp.Length>>8);
						buff[4]=(byte)(temp.Length);
					}
					else // 4 bytes
					{
						buff = new byte[6+length];
						System.Buffer.BlockCopy(temp, 0, buff, 6, length);				
						length=0x84;
						buff[2]=(byte)(temp.Length>>24);
						buff[3]=(byte)(temp.Length>>16);
						buff[4]=(byte)(temp.Length>>8);
						buff[5]=(byte)(temp.Length);
					}
				}
				else // Lenght Menor que 0x7F ? Solamente necesitamos un byte...
				{
					buff = new byte[2+length];
					System.Buffer.BlockCopy(temp, 0, buff, 2, length);
					// From here on, length holds the byte written to buff[1]: either the short
					// length itself or the 0x8N marker.
					length=(int)temp.Length;
				}
				// Asigna      
				if(mValue==null)
					mValue=temp;
			}
			else			
				buff=new byte[2]; // Иначе - zero length

			buff[0]=mTag;
			buff[1]=(byte)length;		
			return buff;
		}

		public void SaveToFile(string filename) 
		{
			if(filename==null)
				throw new System.ArgumentNullException("Asn1.SaveToFile: filename is null");

			using(System.IO.FileStream fs = System.IO.File.Create(filename))
			{
				// File.Create overwrites any existing file of that name.
				byte[] data = GetBytes();
				fs.Write(data, 0, data.Length);							
				fs.Flush();
				fs.Close();				
			}
			
		}

		public override string ToString()
		{		
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			sb.AppendFormat("TAG = 0x{0}{1}", mTag.ToString("X2"), System.Environment.NewLine);
			sb.AppendFormat("Length = {0}{1}", Value.Length, System.Environment.NewLine);
			sb.Append("Value");
			sb.Append(System.Environment.NewLine);
			// Prints the content as hex, starting a new line after every 16 bytes.
			for(int i=0; i<Value.Length; i++) 
			{
				sb.AppendFormat("{0:X2} ",Value[i].ToString("X2"));
				if((i+1)%16==0)
					sb.AppendFormat("{0}", System.Environment.NewLine);				
			}
			return sb.ToString();
		}
		// ***************************************************
		// Private methods  
		// ***************************************************        

		// Parse data (if 'tag':x20 -> Constructed)
		// ***************************************************
        /// <summary>
        /// Private method for decoding ASN1 data
        /// </summary>
        /// <param name="asn1">asn1[] encoded in DER format</param>
        protected void Decode(byte[] asn1, ref int anPos, int anLength)
		{			
			while(anPos<anLength-1)
			{
				byte tag;
				int length;
				byte[] content;
				DecodeTLV(asn1, ref anPos, out tag, out length, out content);
				if(tag!=0)
				{
					Asn1 ans1=Add(new Asn1(tag, content));
					if((tag & 0x20)==0x20)
					{
						// A copy of the position is passed to the recursive call, so the parent's
						// own position moves forward only by the child's length.
						int nP=anPos;
						ans1.Decode(asn1, ref nP, nP + length);
					}
					anPos=anPos+ length;
				}
			}			
		}

        /// <summary>
        /// Descodifica TLV de un vector de bytes
        /// </summary>
        protected void DecodeTLV(byte[] asn1, ref int pos, out byte tag, out int length, out byte[] content)
        {           
            if (pos < 0 || pos > asn1.Length - 2)
                throw new System.ArgumentException("Invalid ASN.1 length");
            tag = asn1[pos++];            
            length = asn1[pos++];

            int nLenBytes = 0;
			// The low 7 bits give the number of length bytes. A length byte of 0x80 therefore
			// reads no length bytes and gives a length of 0.
			if((length & 0x80)==0x80)
			{
				// RFC
				nLenBytes=length & 0x7F;	// bytes de longitud
				if(nLenBytes>4 || nLenBytes>asn1.Length-pos)
					throw new System.ArgumentException("Invalid ASN.1 length");
				long len = 0;
				for(int i=0; i<nLenBytes; i++) 
				{
					len*=256;
					len+=asn1[pos++];
				}
				if(len>asn1.Length-pos)
					throw new System.ArgumentException("Invalid ASN.1 length");
				length=(int)len;
			}			
			if(length>asn1.Length-pos)
				throw new System.ArgumentException("Invalid ASN.1 length");
			content=new byte[length];
			System.Buffer.BlockCopy(asn1, pos, content, 0, length);
        }

		// Compara byte a byte
		private bool Equals(byte[] a, byte[] b)
		{
			// Arrays of different lengths are unequal at once; equal-length arrays are compared
			// byte by byte.
			bool equ=(a.Length==b.Length);
			if(equ)
			{
				for(int i=0; i<a.Length; i++) 
				{
					if(a[i] != b[i])
						return false;
				}
			}
			return equ;
		}
	}
}
