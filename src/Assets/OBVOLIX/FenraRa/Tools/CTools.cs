/*
 * Static helpers for Unity code: angle math, Manhattan-style distance estimates, clock readings
 * counted from the Unix epoch, typed reads from XML nodes, and binary round-tripping of Matrix4x4,
 * BoneWeight, Bounds and Mesh through a CMemBuffer_Normal. The XML getters share one lookup: take
 * text from a named child or from the node itself, and return a type default when the node is
 * missing, the text is empty or parsing fails. Each Serialize method has a Deserialize partner
 * whose read order must match its write order exactly, because the buffer holds bare values with
 * no tags. SerializeMesh and DeserializeMesh build on the matrix, bone-weight and bounds pairs in
 * the same sequence.
 */
using UnityEngine;

using System;

using System.Xml;
using System.Globalization;
using System.Text;
using System.Net.Sockets;

namespace OBVOLIX.FenraRa.Tools
{
	internal class CTools
    {
		/// <summary>
		/// Angle limits in degrees returned by the MaxAzimuth, MaxZenith and PIDegree properties: a
		/// full circle, a half circle, and the degree count of pi radians.
		/// </summary>
		private static float s_fMaxAzimuth = 360.0f;
		private static float s_fMaxZenith = 180.0f;
		private static float s_fPIDegree = 180.0f;
		private static Vector3 s_cTempV3d = new Vector3();
		/// <summary>
		/// Reference point for the GetClient second and millisecond readings; its Kind is
		/// unspecified, so subtracting it from UtcNow or Now just compares clock values.
		/// </summary>
		private static System.DateTime s_BaseTime = new System.DateTime(1970,1,1,0,0,0);
		/// <summary>
		/// Degrees-to-radians multiplier, about pi/180; 90 degrees times it gives about 1.5708.
		/// </summary>
		private static double s_dDegToRad = 0.017453292519888888; /* 2 * Mathf.PI */ /*  360 */

		/**
		 * @brief Rotates this vector X Z around its Y axis
		 * @param fDegrees Specifies the amount in degrees to rotate
		 */
		public static void RotateXZBy(float fDegrees, ref Vector3 rsVec3)
		{
			// Applies the standard 2D rotation to X and Z only, leaving Y unchanged; the angle is
			// converted to radians first because Mathf.Sin and Mathf.Cos take radians.
			fDegrees *= (float)s_dDegToRad;
			double cosTheta = Mathf.Cos(fDegrees);
			double sinTheta = Mathf.Sin(fDegrees);

			// Both originals are saved before writing because the new Z needs the old X; for
			// example (1, y, 0) rotated by 90 gives x near 0 and z = 1.
			float fX = rsVec3.x;
			float fZ = rsVec3.z;
			rsVec3.x = (float)(fX*cosTheta - fZ*sinTheta);
			rsVec3.z = (float)(fX*sinTheta + fZ*cosTheta);
		}


		public static float MaxAzimuth{ get{ return s_fMaxAzimuth; } }
		public static float MaxZenith{ get{ return s_fMaxZenith; } }
		public static float PIDegree{ get{ return s_fPIDegree; } }

		public static void CheckMarkMaxIndex(SGUID_KEY sGUID)
		{
		}
		/**
		 * @brief 获取当前UTC的秒
		 */
		public static long GetClientUTCSec()
		{
			// Whole seconds since the epoch in UTC; the cast truncates the fractional part toward
			// zero.
			return (long)((System.DateTime.UtcNow - s_BaseTime).TotalSeconds);
		}
		/**
		 * @brief 获取当前本地的秒
		 */
		public static long GetClientLocalSec()
		{
			// Same count taken from local wall-clock time, so it differs from GetClientUTCSec by
			// the local offset, e.g. 28800 seconds more at UTC+8.
			return (long)(((System.DateTime.Now) - s_BaseTime).TotalSeconds);
		}
		/**
		 * @brief 获取当前UTC的毫秒
		 */
		public static long GetClientUTCMillisec()
		{
			// Millisecond form of GetClientUTCSec, also truncated by the cast.
			return (long)((System.DateTime.UtcNow - s_BaseTime).TotalMilliseconds);
		}
		/**
		 * @brief 获取当前本地的毫秒
		 */
		public static long GetClientLocalMillisec()
		{
			return (long)(((System.DateTime.Now) - s_BaseTime).TotalMilliseconds);
		}

		public static float GetApproxDist(Vector3 sFromPos, Vector3 sToPos)
		{
			// Manhattan distance: the sum of absolute axis differences, cheaper than a square root
			// and never smaller than the true distance; from (0,0,0) to (3,-4,1) it gives 8 where
			// the Euclidean distance is about 5.10.
			float fDist = 0.0f;			
            Vector3 sDeltaPos = sToPos - sFromPos;	
			fDist += Mathf.Abs(sDeltaPos.x) + Mathf.Abs(sDeltaPos.y) + Mathf.Abs(sDeltaPos.z);
			return fDist;
		}

		public static float GetApproxDistXAndZ(Vector3 sFromPos, Vector3 sToPos)
		{
			// Same estimate with Y left out, so height differences add nothing; (0,5,0) to
			// (3,-2,4) gives 7.
			float fDist = 0.0f;	
			Vector3 sDeltaPos = sToPos - sFromPos;	
			fDist += Mathf.Abs(sDeltaPos.x) + Mathf.Abs(sDeltaPos.z);
			return fDist;
		}
		public static string TrimString( string sSource )
		{
			// Null input returns an empty string, not null.
			string resultBuf = string.Empty;
			if (sSource != null)
			{
				for( int i = 0; i < sSource.Length; ++i )
				{									
					// Copying stops at the first NUL character; "abc\0xyz" gives "abc", and a
					// leading NUL gives an empty string.
					if( sSource[i] == '\0' )
						break;
					
					resultBuf+= sSource[i];
				}
			}
			return resultBuf;
		}
		
		public static float WrapAngle( float a )
		{
			// Shifts by whole turns until the angle lies in [-180, 180], keeping both ends as they
			// are, so 540 becomes 180 and -190 becomes 170; each pass removes only 360, so the
			// number of passes grows with the input's size.
			for (; a < -180; a += 360) {}
			for (; a > 180; a -= 360) {}
			return a;
		}

		/// <summary>
		/// With pszName set, it is an XPath evaluated relative to pcNode and a missing match
		/// returns 0; with pszName null, the node's own InnerText is used.
		/// </summary>
		public static int GetInt32FromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			// Empty text counts as absent and returns 0 without logging.
			if ( null == szValue || 0 >= szValue.Length )
				return 0;
			
			try 
			{
				// int.Parse uses the current culture; text such as "12.5", or a value outside int
				// range, throws and is logged, and 0 is returned.
				return int.Parse(szValue);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetInterFromXMLNode() errormsg:" + e.Message);
				return 0;
			}
		}

		/// <summary>
		/// Same lookup as GetInt32FromXMLNode, defaulting to false.
		/// </summary>
		public static bool GetBoolFromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return false;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return false;
			
			// Only "true" in any letter case, or exactly "1", is true; "yes", "0" or " 1" with a
			// space all give false.
			if( "true" == szValue.ToLower() || "1" == szValue)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same lookup; uint.Parse throws on negative text such as "-1" or on values above
		/// 4294967295, which are logged and returned as 0.
		/// </summary>
		public static uint GetUInt32FromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return 0;
			
			try 
			{
				return uint.Parse(szValue);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetUInt32FromXMLNode() errormsg:" + e.Message);
				return 0;
			}
		}

		/// <summary>
		/// Same lookup for a 64-bit signed value; GetLongFromXMLNode below behaves identically
		/// because long and Int64 are one type.
		/// </summary>
		public static long GetInt64FromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return 0;
			
			try 
			{
				return System.Int64.Parse(szValue);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetInt64FromXMLNode() errormsg:" + e.Message);
				return 0;
			}
		}

		public static long GetLongFromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return 0;
			
			try 
			{
				return long.Parse(szValue);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetInt64FromXMLNode() errormsg:" + e.Message);
				return 0;
			}
		}

		/// <summary>
		/// Same lookup for unsigned 64-bit values.
		/// </summary>
		public static ulong GetUInt64FromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return 0;
			
			try 
			{
				return ulong.Parse(szValue);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetUInt64FromXMLNode() errormsg:" + e.Message);
				return 0;
			}
		}

		/// <summary>
		/// Parsing with the invariant culture reads "1.5" as 1.5 on any device locale; a comma is
		/// the invariant thousands separator, so "1,5" reads as 15.
		/// </summary>
		public static float GetFloatFromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0.0f;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return 0.0f;
			
			try 
			{
				return float.Parse(szValue, CultureInfo.InvariantCulture);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetFloatFromXMLNode() errormsg:" + e.Message);
				return 0.0f;
			}
		}

		/// <summary>
		/// Same as GetFloatFromXMLNode at double precision, with the same invariant-culture rules.
		/// </summary>
		public static double GetDoubleFromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return 0.0;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return 0.0;
			
			try 
			{
				return double.Parse(szValue, CultureInfo.InvariantCulture);
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetDoubleFromXMLNode() errormsg:" + e.Message);
				return 0.0;
			}
		}

		/// <summary>
		/// Returns null, not an empty string, for a missing node or empty text, so callers must
		/// check for null.
		/// </summary>
		public static string GetStringFromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return null;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return null;
			
			return szValue;
		}

		/// <summary>
		/// Reads comma-separated "x,y,z" text with the invariant culture; "1.5,2,-3" gives (1.5, 2,
		/// -3).
		/// </summary>
		public static Vector3 GetVector3FromXMLNode(XmlNode pcNode, string pszName)
		{
			if ( null != pszName
				&& null == pcNode.SelectSingleNode(pszName) )
				return Vector3.zero;
			
			string szValue = pcNode.InnerText;
			if ( null != pszName )
				szValue = pcNode.SelectSingleNode(pszName).InnerText;
			
			if ( null == szValue || 0 >= szValue.Length )
				return Vector3.zero;
			
			try 
			{
				string [] resultArray = null;
				Vector3 myvec3 = Vector3.zero;
				// Fewer than three parts leave the result at zero without logging, and parts after
				// the third are ignored; a malformed number throws and is logged, and zero is
				// returned.
				resultArray = szValue.Split(',');
				if( 3 <= resultArray.Length )
				{
					myvec3.x = float.Parse(resultArray[0], CultureInfo.InvariantCulture);
					myvec3.y = float.Parse(resultArray[1], CultureInfo.InvariantCulture);
					myvec3.z = float.Parse(resultArray[2], CultureInfo.InvariantCulture);
				}
				return myvec3;
			}
			catch( Exception e)
			{
				Debug.LogError("CTools.GetDoubleFromXMLNode() errormsg:" + e.Message);
				return Vector3.zero;
			}
		}
		/**
		 * @brief 序列化 Matrix4x4
		 */
		public static void SerializeMatrix4x4(Matrix4x4 sMatrix, CMemBuffer_Normal pcBuffer)
		{
			if( null == pcBuffer )
				return;
			
			// Writes 16 floats column by column in the order 2, 3, 0, 1, and within each column
			// rows 2, 3, 0, 1; DeserializeMatrix4x4 reads this exact sequence, so both must change
			// together.
			pcBuffer.Add(sMatrix.m22);
			pcBuffer.Add(sMatrix.m32);
			pcBuffer.Add(sMatrix.m02);
			pcBuffer.Add(sMatrix.m12);
			pcBuffer.Add(sMatrix.m23);
			pcBuffer.Add(sMatrix.m33);
			pcBuffer.Add(sMatrix.m03);
			pcBuffer.Add(sMatrix.m13);
			pcBuffer.Add(sMatrix.m20);
			pcBuffer.Add(sMatrix.m30);
			pcBuffer.Add(sMatrix.m00);
			pcBuffer.Add(sMatrix.m10);
			pcBuffer.Add(sMatrix.m21);
			pcBuffer.Add(sMatrix.m31);
			pcBuffer.Add(sMatrix.m01);
			pcBuffer.Add(sMatrix.m11);
		}
		/**
		 * @brief 反序列化 Matrix4x4
		 */
		public static Matrix4x4 DeserializeMatrix4x4(CMemBuffer_Normal pcBuffer)
		{
			// A null buffer yields an all-zero matrix, not identity.
			Matrix4x4 sMatrix4x4 = Matrix4x4.zero;
			if( null != pcBuffer )
			{
				sMatrix4x4.m22 = pcBuffer.GetFloat();
				sMatrix4x4.m32 = pcBuffer.GetFloat();
				sMatrix4x4.m02 = pcBuffer.GetFloat();
				sMatrix4x4.m12 = pcBuffer.GetFloat();
				sMatrix4x4.m23 = pcBuffer.GetFloat();
				sMatrix4x4.m33 = pcBuffer.GetFloat();
				sMatrix4x4.m03 = pcBuffer.GetFloat();
				sMatrix4x4.m13 = pcBuffer.GetFloat();
				sMatrix4x4.m20 = pcBuffer.GetFloat();
				sMatrix4x4.m30 = pcBuffer.GetFloat();
				sMatrix4x4.m00= pcBuffer.GetFloat();
				sMatrix4x4.m10 = pcBuffer.GetFloat();
				sMatrix4x4.m21 = pcBuffer.GetFloat();
				sMatrix4x4.m31 = pcBuffer.GetFloat();
				sMatrix4x4.m01 = pcBuffer.GetFloat();
				sMatrix4x4.m11 = pcBuffer.GetFloat();
			}
			return sMatrix4x4;
		}
		/**
		 * @brief 序列化 BoneWeight
		 */
		public static void SerializeBoneWeight(BoneWeight sBoneWeight, CMemBuffer_Normal pcBuffer)
		{
			if( null == pcBuffer )
				return;
			
			// Four int bone indices, then four float weights: the order DeserializeBoneWeight
			// reads back.
			pcBuffer.Add(sBoneWeight.boneIndex0);
			pcBuffer.Add(sBoneWeight.boneIndex1);
			pcBuffer.Add(sBoneWeight.boneIndex2);
			pcBuffer.Add(sBoneWeight.boneIndex3);
			pcBuffer.Add(sBoneWeight.weight0);
			pcBuffer.Add(sBoneWeight.weight1);
			pcBuffer.Add(sBoneWeight.weight2);
			pcBuffer.Add(sBoneWeight.weight3);
		}
		/**
		 * @brief 反序列化 BoneWeight
		 */
		public static BoneWeight DeserializeBoneWeight(CMemBuffer_Normal pcBuffer)
		{
			// Object-initializer assignments run top to bottom, so the eight reads follow
			// SerializeBoneWeight's write order.
			return new BoneWeight()
			{
				boneIndex0 = pcBuffer.GetInt32(),
				boneIndex1 = pcBuffer.GetInt32(),
				boneIndex2 = pcBuffer.GetInt32(),
				boneIndex3 = pcBuffer.GetInt32(),
				weight0 = pcBuffer.GetFloat(),
				weight1 = pcBuffer.GetFloat(),
				weight2 = pcBuffer.GetFloat(),
				weight3 = pcBuffer.GetFloat(),
			};
		}
		/**
		 * @brief 序列化 Bounds
		 */
		public static void SerializeBounds(Bounds sBounds, CMemBuffer_Normal pcBuffer)
		{
			if( null == pcBuffer )
				return;

			// Writes 15 floats: center, extents, max, min and size, each as x, y, z; these
			// overlap, since center and extents alone define the box.
			pcBuffer.Add(sBounds.center.x);
			pcBuffer.Add(sBounds.center.y);
			pcBuffer.Add(sBounds.center.z);
			
			pcBuffer.Add(sBounds.extents.x);
			pcBuffer.Add(sBounds.extents.y);
			pcBuffer.Add(sBounds.extents.z);
			
			pcBuffer.Add(sBounds.max.x);
			pcBuffer.Add(sBounds.max.y);
			pcBuffer.Add(sBounds.max.z);
			
			pcBuffer.Add(sBounds.min.x);
			pcBuffer.Add(sBounds.min.y);
			pcBuffer.Add(sBounds.min.z);
			
			pcBuffer.Add(sBounds.size.x);
			pcBuffer.Add(sBounds.size.y);
			pcBuffer.Add(sBounds.size.z);
		}
		/**
		 * @brief 反序列化 Bounds
		 */
		public static Bounds DeserializeBounds(CMemBuffer_Normal pcBuffer)
		{
			// Reads the five vectors in write order; each Bounds setter recomputes the box from
			// the value given, and for values written by SerializeBounds every step agrees; a null
			// buffer returns default Bounds.
			Bounds sBounds = new Bounds();			
			if( null != pcBuffer )
			{
				Vector3 sVec3;
				sVec3.x = pcBuffer.GetFloat();
				sVec3.y = pcBuffer.GetFloat();
				sVec3.z = pcBuffer.GetFloat();
				sBounds.center = sVec3;

				sVec3.x = pcBuffer.GetFloat();
				sVec3.y = pcBuffer.GetFloat();
				sVec3.z = pcBuffer.GetFloat();
				sBounds.extents = sVec3;

				sVec3.x = pcBuffer.GetFloat();
				sVec3.y = pcBuffer.GetFloat();
				sVec3.z = pcBuffer.GetFloat();
				sBounds.max = sVec3;

				sVec3.x = pcBuffer.GetFloat();
				sVec3.y = pcBuffer.GetFloat();
				sVec3.z = pcBuffer.GetFloat();
				sBounds.min = sVec3;

				sVec3.x = pcBuffer.GetFloat();
				sVec3.y = pcBuffer.GetFloat();
				sVec3.z = pcBuffer.GetFloat();
				sBounds.size = sVec3;				
			}
			return sBounds;
		}
		/**
		 * @brief 序列化 Mesh
		 */
		public static void SerializeMesh(Mesh pcMesh, CMemBuffer_Normal pcBuffer)
		{
			// A null mesh writes nothing, leaving no record for DeserializeMesh to read.
			if( null == pcMesh )
				return;

			// Layout: hideFlags as an int, the name, count-prefixed bindposes and bone weights,
			// 15-float Bounds, count-prefixed colors, colors32 and normals, subMeshCount, then
			// count-prefixed tangents, triangles, uv, two uv2 blocks and vertices.
			pcBuffer.Add((int)pcMesh.hideFlags);
			// DeserializeMesh reads a uint32 size and then the name with the same two encodings.
			pcBuffer.Add(pcMesh.name, System.Text.Encoding.Unicode, System.Text.Encoding.Unicode);

			// Array counts are written even when zero, so the reader always finds a count before
			// every block.
			pcBuffer.Add(pcMesh.bindposes.Length);			
			Debug.Log("SerializeMesh() pcMesh.bindposes.Length:" + pcMesh.bindposes.Length);
			for( int i=0; i<pcMesh.bindposes.Length; ++i)
			{
				SerializeMatrix4x4(pcMesh.bindposes[i], pcBuffer);
			}

			pcBuffer.Add(pcMesh.boneWeights.Length);
			Debug.Log("SerializeMesh() pcMesh.boneWeights.Length:" + pcMesh.boneWeights.Length);
			for( int i=0; i<pcMesh.boneWeights.Length; ++i)
			{
				SerializeBoneWeight(pcMesh.boneWeights[i], pcBuffer);
			}

			SerializeBounds(pcMesh.bounds, pcBuffer);

			pcBuffer.Add(pcMesh.colors.Length);
			Debug.Log("SerializeMesh() pcMesh.colors.Length:" + pcMesh.colors.Length);
			for( int i=0; i<pcMesh.colors.Length; ++i)
			{
				pcBuffer.Add(pcMesh.colors[i].r);
				pcBuffer.Add(pcMesh.colors[i].g);
				pcBuffer.Add(pcMesh.colors[i].b);
				pcBuffer.Add(pcMesh.colors[i].a);
			}

			pcBuffer.Add(pcMesh.colors32.Length);
			Debug.Log("SerializeMesh() pcMesh.colors32.Length:" + pcMesh.colors32.Length);
			for( int i=0; i<pcMesh.colors32.Length; ++i)
			{
				// Color32 channels are bytes, and DeserializeMesh reads them back with GetByte.
				pcBuffer.Add(pcMesh.colors32[i].r);
				pcBuffer.Add(pcMesh.colors32[i].g);
				pcBuffer.Add(pcMesh.colors32[i].b);
				pcBuffer.Add(pcMesh.colors32[i].a);
			}

			pcBuffer.Add(pcMesh.normals.Length);
			Debug.Log("SerializeMesh() pcMesh.normals.Length:" + pcMesh.normals.Length);
			for( int i=0; i<pcMesh.normals.Length; ++i)
			{
				pcBuffer.Add(pcMesh.normals[i].x);
				pcBuffer.Add(pcMesh.normals[i].y);
				pcBuffer.Add(pcMesh.normals[i].z);
			}
			
			// Sits between normals and tangents in the stream, not at the end.
			pcBuffer.Add(pcMesh.subMeshCount);

			pcBuffer.Add(pcMesh.tangents.Length);
			Debug.Log("SerializeMesh() pcMesh.tangents.Length:" + pcMesh.tangents.Length);
			for( int i=0; i<pcMesh.tangents.Length; ++i)
			{
				pcBuffer.Add(pcMesh.tangents[i].x);
				pcBuffer.Add(pcMesh.tangents[i].y);
				pcBuffer.Add(pcMesh.tangents[i].z);
				pcBuffer.Add(pcMesh.tangents[i].w);
			}

			pcBuffer.Add(pcMesh.triangles.Length);
			Debug.Log("SerializeMesh() pcMesh.triangles.Length:" + pcMesh.triangles.Length);
			for( int i=0; i<pcMesh.triangles.Length; ++i)
			{
				// Index list with three entries per triangle.
				pcBuffer.Add(pcMesh.triangles[i]);
			}

			pcBuffer.Add(pcMesh.uv.Length);
			Debug.Log("SerializeMesh() pcMesh.uv.Length:" + pcMesh.uv.Length);
			for( int i=0; i<pcMesh.uv.Length; ++i)
			{
				pcBuffer.Add(pcMesh.uv[i].x);
				pcBuffer.Add(pcMesh.uv[i].y);
			}

			// Two uv2 blocks follow uv; DeserializeMesh reads them into aUV1 and aUV2.
			pcBuffer.Add(pcMesh.uv2.Length);
			Debug.Log("SerializeMesh() pcMesh.uv1.Length:" + pcMesh.uv2.Length);
			for( int i=0; i<pcMesh.uv2.Length; ++i)
			{
				pcBuffer.Add(pcMesh.uv2[i].x);
				pcBuffer.Add(pcMesh.uv2[i].y);
			}

			pcBuffer.Add(pcMesh.uv2.Length);
			Debug.Log("SerializeMesh() pcMesh.uv2.Length:" + pcMesh.uv2.Length);
			for( int i=0; i<pcMesh.uv2.Length; ++i)
			{
				pcBuffer.Add(pcMesh.uv2[i].x);
				pcBuffer.Add(pcMesh.uv2[i].y);
			}
			// Vertices are written last so the reader can hold every per-vertex array until the
			// vertex count is set.
			pcBuffer.Add(pcMesh.vertices.Length);
			Debug.Log("SerializeMesh() pcMesh.vertices.Length:" + pcMesh.vertices.Length);
			for( int i=0; i<pcMesh.vertices.Length; ++i)
			{
				pcBuffer.Add(pcMesh.vertices[i].x);
				pcBuffer.Add(pcMesh.vertices[i].y);
				pcBuffer.Add(pcMesh.vertices[i].z);
			}
		}
		/**
		 * @brief 反序列化 Mesh
		 */
		public static Mesh DeserializeMesh(CMemBuffer_Normal pcBuffer)
		{
			// A null buffer returns null instead of an empty mesh.
			if( null == pcBuffer )
				return null;

			Mesh pcMesh = new Mesh();
			//these are kept until the vertices, which come last, are set
			BoneWeight[] aBoneWeights = null;
			Color[] aColors = null;
			Color32[] aColors32 = null;
			Vector3[] aNormals = null;
			Vector4[] aTangents = null;
			int[] aTriangles = null;
			Vector2[] aUV = null, aUV1 = null, aUV2 = null;
			// Values are read strictly in SerializeMesh's write order; skipping or reordering one
			// read misaligns every value after it.
			pcMesh.hideFlags = (HideFlags)pcBuffer.GetInt32();
			uint size = pcBuffer.GetUInt32();
			pcMesh.name = pcBuffer.GetString(size,System.Text.Encoding.Unicode, System.Text.Encoding.Unicode);
			
			int nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.vertices.Length:" + nLength);
			// A count of zero or less leaves the array null and the property unset; bindposes are
			// assigned at once because their length follows the bones, not the vertices.
			if( 0 < nLength )
			{
				Matrix4x4[] aBindposes = new Matrix4x4[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aBindposes[i] = DeserializeMatrix4x4(pcBuffer);
				}
				pcMesh.bindposes = aBindposes;
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.boneWeights.Length:" + nLength);
			if( 0 < nLength )
			{
				aBoneWeights = new BoneWeight[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aBoneWeights[i] = DeserializeBoneWeight(pcBuffer);
				}
			}
			
			pcMesh.bounds = DeserializeBounds(pcBuffer);
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.colors.Length:" + nLength);
			if( 0 < nLength )
			{
				aColors = new Color[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aColors[i].r = pcBuffer.GetFloat();
					aColors[i].g = pcBuffer.GetFloat();
					aColors[i].b = pcBuffer.GetFloat();
					aColors[i].a = pcBuffer.GetFloat();
				}
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.colors32.Length:" + nLength);
			if( 0 < nLength )
			{
				aColors32 = new Color32[nLength];
				for( int i=0; i<nLength; ++i)
				{
					// These byte reads mirror the byte channels SerializeMesh writes for Color32.
					aColors32[i].r = pcBuffer.GetByte();
					aColors32[i].g = pcBuffer.GetByte();
					aColors32[i].b = pcBuffer.GetByte();
					aColors32[i].a = pcBuffer.GetByte();
				}
			}

			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.normals.Length:" + nLength);
			if( 0 < nLength )
			{
				aNormals = new Vector3[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aNormals[i].x = pcBuffer.GetFloat();
					aNormals[i].y = pcBuffer.GetFloat();
					aNormals[i].z = pcBuffer.GetFloat();
				}
			}
			pcMesh.subMeshCount = pcBuffer.GetInt32();

			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.tangents.Length:" + nLength);
			if( 0 < nLength )
			{
				aTangents = new Vector4[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aTangents[i].x = pcBuffer.GetFloat();
					aTangents[i].y = pcBuffer.GetFloat();
					aTangents[i].z = pcBuffer.GetFloat();
					aTangents[i].w = pcBuffer.GetFloat();
				}
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.triangles.Length:" + nLength);
			if( 0 < nLength )
			{
				aTriangles = new int[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aTriangles[i] = pcBuffer.GetInt32();
				}
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.uv.Length:" + nLength);
			if( 0 < nLength )
			{
				aUV = new Vector2[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aUV[i].x = pcBuffer.GetFloat();
					aUV[i].y = pcBuffer.GetFloat();
				}
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.uv1.Length:" + nLength);
			if( 0 < nLength )
			{
				aUV1 = new Vector2[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aUV1[i].x = pcBuffer.GetFloat();
					aUV1[i].y = pcBuffer.GetFloat();
				}
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.uv2.Length:" + nLength);
			if( 0 < nLength )
			{
				aUV2 = new Vector2[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aUV2[i].x = pcBuffer.GetFloat();
					aUV2[i].y = pcBuffer.GetFloat();
				}
			}
			nLength = pcBuffer.GetInt32();
			Debug.Log("DeserializeMesh() pcMesh.vertices.Length:" + nLength);
			if( 0 < nLength )
			{
				Vector3[] aVertices = new Vector3[nLength];
				for( int i=0; i<nLength; ++i)
				{
					aVertices[i].x = pcBuffer.GetFloat();
					aVertices[i].y = pcBuffer.GetFloat();
					aVertices[i].z = pcBuffer.GetFloat();
				}
				// Vertices go in first because Unity rejects per-vertex arrays whose length
				// differs from the current vertex count, and triangle indices must point at
				// vertices that exist.
				pcMesh.vertices = aVertices;
			}			
			// Null checks skip blocks whose count was zero, leaving those mesh properties at their
			// defaults.
			if( null != aBoneWeights ) pcMesh.boneWeights = aBoneWeights;
			if( null != aColors ) pcMesh.colors = aColors;
			if( null != aColors32 ) pcMesh.colors32 = aColors32;
			if( null != aNormals ) pcMesh.normals = aNormals;
			if( null != aTangents ) pcMesh.tangents = aTangents;
			if( null != aTriangles ) pcMesh.triangles = aTriangles;
			if( null != aUV ) pcMesh.uv = aUV;
			if( null != aUV1 ) pcMesh.uv2 = aUV1;
			if( null != aUV2 ) pcMesh.uv2 = aUV2;
			return pcMesh;
		}
    }//end class
}//end namespace
