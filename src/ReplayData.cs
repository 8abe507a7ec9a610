/*
 * Holds one recorded replay: header fields, a snapshot of player state for each of six stages, and
 * a list of per-frame records of input flags, time step and position. Save writes them with
 * BinaryWriter and Load reads them back with BinaryReader in the same order, so a field added to
 * one must be added to the other at the same place. Load reports a bad file by returning false
 * instead of throwing.
 */
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;

//リプレイデータ
[Serializable]
public class ReplayData
{
	/// <summary>
	/// Number of per-stage snapshots both written and read, regardless of how many stages were
	/// played.
	/// </summary>
	const int MAX_STAGE_COUNT = 6;

	/// <summary>
	/// Fills all six slots so Save can write every stage even if some were never recorded.
	/// </summary>
	public ReplayData()
	{
		//各ステージにおいてのプレイヤーのデータを6分のデータ確保
		m_playerData = new PlayerDate[MAX_STAGE_COUNT];
		for( int i = 0; i < MAX_STAGE_COUNT; i++ )
		{
			m_playerData[i] = new PlayerDate();
		}
	}

	public List<FrameData>	frameDataList
	{
		get { return m_frameDataList; }
		set { m_frameDataList = value; }
	}
	public byte version
	{
		get { return m_version; }
		set { m_version = value; }
	}
	public string name
	{
		get { return m_name; }
		set { m_name = value; }
	}
	public MyDate date
	{
		get { return m_date; }
		set { m_date = value; }
	}
	public int charactorID { get; set; }
	public int weaponID { get; set; }
	public int difficulty { get; set; }
	public int firstStage { get; set; }
	public int framePerSecond { get; set; }
	public int seed { get; set; }
	public PlayerDate[] playerData
	{
		get { return m_playerData; }
	}

	public DataFlags dataFlags
	{
		set{ m_dataFlags = value; }
		get{ return m_dataFlags; }
	}

	//保存
	public void Save(string name)
	{
		// FileMode.Create overwrites any existing file of that name.
		using (FileStream	fs = new FileStream(name, FileMode.Create, FileAccess.Write))
		{
			using (BinaryWriter writer = new BinaryWriter(fs))
			{
				//ファイル情報
				writer.Write("Replay");
				// The version goes out as a single byte, matching Load's ReadByte; strings,
				// including the leading marker, carry BinaryWriter's length prefix.
				writer.Write(this.version);
				writer.Write(m_name);
				// Load reads each date part back as a 32-bit integer.
				writer.Write(m_date.year);
				writer.Write(m_date.month);
				writer.Write(m_date.day);

				writer.Write(m_date.hour);
				writer.Write(m_date.minute);
				writer.Write(m_date.second);

				writer.Write(charactorID);
				writer.Write(weaponID);
				writer.Write(difficulty);

				writer.Write(firstStage);
				writer.Write(framePerSecond);
				writer.Write(seed);
				// Flags are stored as their underlying int.
				writer.Write((int)m_dataFlags);

				//各ステージにおいてのプレイヤー情報
				for( int stage=0; stage < MAX_STAGE_COUNT; stage++ )
				{
					// Ten values per stage, five floats then five ints, in the order Load reads
					// them.
					writer.Write(m_playerData[stage].posX);
					writer.Write(m_playerData[stage].posY);
					writer.Write(m_playerData[stage].life);
					writer.Write(m_playerData[stage].bomb);
					writer.Write(m_playerData[stage].power);

					writer.Write(m_playerData[stage].score);
					writer.Write(m_playerData[stage].graze);

					writer.Write(m_playerData[stage].powerCount);
					writer.Write(m_playerData[stage].scoreCount);

					writer.Write(m_playerData[stage].framePosition);
				}

				// The count goes first so Load knows how many frame records follow.
				writer.Write(m_frameDataList.Count);
				foreach (FrameData data in m_frameDataList)
				{
					// Stream order is flags, deltaTime, posX, posY, which differs from the field
					// order in FrameData.
					writer.Write((int)data.flags);
					writer.Write(data.deltaTime);
					writer.Write(data.posX);
					writer.Write(data.posY);
				}
			}
		}
	}

	//ロード
	public bool Load(string name)
	{
		// Any failure, from a missing file to a short stream or the wrong marker, ends in the
		// catch, which logs it and returns false; fields read before the failure keep their new
		// values.
		try
		{
			using (FileStream fs = new FileStream(name, FileMode.Open, FileAccess.Read))
			{
				using (BinaryReader reader = new BinaryReader(fs))
				{
					//ファイル情報
					string header = reader.ReadString();
					// Throwing here routes a file without the marker into the same false result.
					if( header != "Replay" )
					{
						throw new System.Exception();
					}

					m_version = reader.ReadByte();
					m_name = reader.ReadString();
					m_date.year = reader.ReadInt32();
					m_date.month = reader.ReadInt32();
					m_date.day = reader.ReadInt32();

					m_date.hour = reader.ReadInt32();
					m_date.minute = reader.ReadInt32();
					m_date.second = reader.ReadInt32();

					charactorID = reader.ReadInt32();
					weaponID = reader.ReadInt32();
					difficulty = reader.ReadInt32();

					firstStage = reader.ReadInt32();
					framePerSecond = reader.ReadInt32();
					seed = reader.ReadInt32();
					m_dataFlags = (DataFlags)reader.ReadInt32();

					for( int stage = 0; stage < MAX_STAGE_COUNT; stage++ )
					{
						//各ステージにおいてのプレイヤー情報
						m_playerData[stage] = new PlayerDate();
						// Each slot gets a fresh object before its fields are read.
						m_playerData[stage].posX = reader.ReadSingle();
						m_playerData[stage].posY = reader.ReadSingle();
						m_playerData[stage].life = reader.ReadSingle();
						m_playerData[stage].bomb = reader.ReadSingle();
						m_playerData[stage].power = reader.ReadSingle();

						m_playerData[stage].score = reader.ReadInt32();
						m_playerData[stage].graze = reader.ReadInt32();

						m_playerData[stage].powerCount = reader.ReadInt32();
						m_playerData[stage].scoreCount = reader.ReadInt32();

						m_playerData[stage].framePosition = reader.ReadInt32();
					}

					// The frame list is replaced only after all stage data has been read.
					int count = reader.ReadInt32();
					m_frameDataList = new List<FrameData>();
					for (int i = 0; i < count; i++)
					{
						FrameData data = new FrameData();
						data.flags = (FrameDataFlags)reader.ReadInt32();
						data.deltaTime = reader.ReadSingle();
						data.posX = reader.ReadSingle();
						data.posY = reader.ReadSingle();

						m_frameDataList.Add(data);
					}
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// Each of these flag properties sets or clears one bit and leaves the others as they are.
	/// </summary>
	public bool isBoss
	{
		get
		{
			return (dataFlags & DataFlags.IsBoss) != 0;
		}
		set
		{
			if (value)
			{
				dataFlags |= DataFlags.IsBoss;
			}
			else {
				dataFlags &= ~DataFlags.IsBoss;
			}
		}
	}

	public bool isPractice
	{
		get
		{
			return (dataFlags & DataFlags.IsPractice) != 0;
		}
		set
		{
			if (value)
			{
				dataFlags |= DataFlags.IsPractice;
			}
			else {
				dataFlags &= ~DataFlags.IsPractice;
			}
		}
	}

	public bool isExtra
	{
		get
		{
			return (dataFlags & DataFlags.IsExtra) != 0;
		}
		set
		{
			if (value)
			{
				dataFlags |= DataFlags.IsExtra;
			}
			else {
				dataFlags &= ~DataFlags.IsExtra;
			}
		}
	}

	/// <summary>
	/// Stored in the file as an int; IsGameClear has no property here and is reached through
	/// dataFlags.
	/// </summary>
	[Flags]
	public enum DataFlags : int
	{
		IsGameClear = 1 << 0,
		IsBoss = 1 << 1,
		IsPractice = 1 << 2,
		IsExtra = 1 << 3
	}

	//基本情報
	private byte m_version = 2;
	private string m_name = "User";
	private MyDate m_date = new MyDate();

	//ステージ
	[Serializable]
	public class PlayerDate
	{
		public float posX { get; set; }
		public float posY{ get; set; }
		public float life{ get; set; }
		public float bomb{ get; set; }
		public float power{ get; set; }
		public int score{ get; set; }
		public int graze{ get; set; }
		public int powerCount{ get; set; }
		public int scoreCount{ get; set; }
		public int framePosition { get; set; }
	}
	private PlayerDate[] m_playerData;

	//フレームリスト
	[Flags]
	public enum FrameDataFlags : int
	{
		/// <summary>
		/// Input bits recorded for each frame.
		/// </summary>
		None = 0,
		AutoShot = 1 << 0,
		BombButton = 1 << 1,
		SlowButton = 1 << 2,
		ShotButton = 1 << 3,
	}

	[Serializable]
	public class FrameData
	{
		public FrameDataFlags flags;
		public float posX;
		public float posY;
		public float deltaTime;
	}
	/// <summary>
	/// Starts empty, so saving a fresh replay writes a frame count of 0.
	/// </summary>
	private List<FrameData> m_frameDataList = new List<FrameData>();

	private DataFlags	m_dataFlags;
}
