/*
 * Records a play session frame by frame and plays it back. RecordingStart builds a new ReplayData
 * from the current state of GameManager, Recording appends one FrameData per frame, and SaveReplay
 * writes the data to a file. For playback, LoadReplay or Reload reads a file into a new
 * ReplayData. Each Play call then copies the next frame's position, button states and auto-shot
 * flag into the caller, MyInput and GameManager. One frame cursor serves both recording and
 * playback, and stage start frames are stored against it; members that read m_replayData need
 * RecordingStart, LoadReplay or Reload to have run first.
 */
using UnityEngine;
using System.IO;
using System;

// <summary>
/// リプレイ記録・再生
/// </summary>
public class ReplayRecorder : Singleton<ReplayRecorder>
{
	MyInput m_input;
	GameManager m_gameMgr;

	int m_frameCursorBackup;
	int m_frameCursor;		// 再生中フレームカウント
	/// <summary>
	/// Timing value of the frame most recently played; Reset sets it back to zero.
	/// </summary>
	float m_deltaTime;
	bool m_enable;

	string m_replayFilePath = string.Empty;		// 再生中ファイルパス

	string	m_name = "User";					// ゲーム開始時に入力した名前
	ReplayData.FrameData m_nowFrameData;
	ReplayData m_replayData;					// 記録・再生データ

	public ReplayRecorder()
	{
		m_input = MyInput.Instance;
		m_gameMgr = GameManager.Instance;
	}

	// リプレイデータのセーブ
	public bool SaveReplay(string name)
	{
		string path = string.Empty;
		// Android keeps replays directly in persistentDataPath. Other platforms use a nested
		// folder, which is created here in case this save is the first write to it.
		// CreateDirectory does nothing when the folder already exists.
		if(Application.platform == RuntimePlatform.Android) {
			path = Application.persistentDataPath + "/" + name;
		}
		else {
			System.IO.Directory.CreateDirectory( Application.persistentDataPath +  "/BridavoTH01");
			System.IO.Directory.CreateDirectory( Application.persistentDataPath +  "/BridavoTH01/Replay");
			path = Application.persistentDataPath + "/BridavoTH01/Replay/" + name;
		}
		
		// ゲームクリアしてたら
		if(m_gameMgr.gameClear && !m_gameMgr.continueFlag) {
			m_replayData.dataFlags |= ReplayData.DataFlags.IsGameClear;
		}
		m_replayData.name = m_name;

		// The method returns true whenever Save returns without throwing.
		m_replayData.Save(path);
		return true;
	}
	
	/// <summary>
	/// リプレイ記録開始。リプレイファイルを作成
	/// </summary>
	/// <returns><c>true</c>, if setup was calleded, <c>false</c> otherwise.</returns>
	public bool RecordingStart()
	{
		m_replayData = new ReplayData();
		m_replayData.date = new MyDate( DateTime.Now );
		m_replayData.charactorID = (int)m_gameMgr.charactor;
		m_replayData.difficulty = (int)m_gameMgr.difficulty;
		m_replayData.weaponID = 0;
		m_replayData.firstStage = m_gameMgr.nowStageIndex;
		m_replayData.isBoss = m_gameMgr.bossFlag;
		m_replayData.isPractice =m_gameMgr.practiceFlag;
		m_replayData.isExtra = m_gameMgr.extraFlag;
		m_frameCursor = 0;

		// Extra mode keeps its starting state in slot 0; otherwise the slot is the current stage
		// index. Starting at index 2, for example, fills playerData[2] and records its start frame
		// as 0, the cursor value that was just reset.
		if(m_gameMgr.extraFlag) {
			m_replayData.playerData[0].bomb = m_gameMgr.player.bombCount;
			m_replayData.playerData[0].power = m_gameMgr.player.shotPower;
			m_replayData.playerData[0].life = m_gameMgr.player.life;
			m_replayData.playerData[0].posX = m_gameMgr.playerTransform.position.x;
			m_replayData.playerData[0].posY = m_gameMgr.playerTransform.position.y;
			SetStageFramePosition(0);
		}
		else {
			m_replayData.playerData[m_gameMgr.nowStageIndex].bomb = m_gameMgr.player.bombCount;
			m_replayData.playerData[m_gameMgr.nowStageIndex].power = m_gameMgr.player.shotPower;
			m_replayData.playerData[m_gameMgr.nowStageIndex].life = m_gameMgr.player.life;
			m_replayData.playerData[m_gameMgr.nowStageIndex].posX = m_gameMgr.playerTransform.position.x;
			m_replayData.playerData[m_gameMgr.nowStageIndex].posY = m_gameMgr.playerTransform.position.y;
			SetStageFramePosition(m_gameMgr.nowStageIndex);
		}
		// The seed and the frame rate are stored so that randSeed and framePerSecond can return
		// them during playback.
		m_replayData.seed = m_gameMgr.randomSeed;
		m_replayData.framePerSecond = m_gameMgr.configData.framePerSecond;
		return true;
	}

	/// <summary>
	/// Recording the specified playerPos.
	/// </summary>
	/// <param name="playerPos">Player position.</param>
	public void Recording(Vector3 playerPos)
	{
		// Each call creates a new FrameData, so every recorded frame is a separate list entry.
		ReplayData.FrameData frameData = new ReplayData.FrameData();
		m_nowFrameData = frameData;

		if(m_input.Button1) {
			frameData.flags |= ReplayData.FrameDataFlags.ShotButton;
		}
		if(m_input.Button2) {
			frameData.flags |= ReplayData.FrameDataFlags.BombButton;
		}
		if(m_input.Button3) {
			frameData.flags |= ReplayData.FrameDataFlags.SlowButton;
		}
		if(m_gameMgr.autoShot) {
			frameData.flags |= ReplayData.FrameDataFlags.AutoShot;
		}
		// The frame's timing comes from GameManager.staticFPS, and Play later exposes it as
		// deltaTime.
		frameData.deltaTime = m_gameMgr.staticFPS;
		frameData.posX = playerPos.x;
		frameData.posY = playerPos.y;

		m_replayData.frameDataList.Add(frameData);
		// The cursor equals the number of frames recorded, so a later SetStageFramePosition stores
		// the index of the next frame: after 600 calls, a new stage starts at frame 600.
		m_frameCursor++;
	}

	/// <summary>
	/// 指定したファイルからロード
	/// </summary>
	/// <returns><c>true</c>, if replay was loaded, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	public bool LoadReplay(string name)
	{
		string path = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			path = Application.persistentDataPath + "/" + name;
		}
		else {
			path = Application.persistentDataPath + "/BridavoTH01/Replay/" + name;
		}
		// The cursor is reset so playback starts at frame 0; m_replayData is replaced whatever
		// Load returns.
		m_frameCursor = 0;
		m_replayData = new ReplayData();
		// Reload reuses this path to read the same file again.
		m_replayFilePath = path;	// パスを記録しておく
		return m_replayData.Load(path);
	}
	
	/// <summary>
	/// リプレイを再度ロードする
	/// </summary>
	/// <returns><c>true</c>, if replay was reload, <c>false</c> otherwise.</returns>
	public bool Reload()
	{
		m_frameCursor = 0;
		m_replayData = new ReplayData();
		return m_replayData.Load(m_replayFilePath);
	}

	/// <summary>
	/// 指定したファイルを削除する
	/// </summary>
	/// <param name="name">Name.</param>
	public void DeleteReplay(string name)
	{
		string path = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			path = Application.persistentDataPath + "/" + name;
		}
		else {
			path = Application.persistentDataPath + "/BridavoTH01/Replay/" + name;
		}
		// Builds the path with the same rule as LoadReplay.
		File.Delete(path);
	}

	/// <summary>
	/// 指定したファイルがあるかをチェックして返す
	/// </summary>
	/// <returns><c>true</c>, if replay file exists was checked, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	public bool ReplayFileExists(string name)
	{
		string path = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			path = Application.persistentDataPath + "/" + name;
		}
		else {
			path = Application.persistentDataPath + "/BridavoTH01/Replay/" + name;
		}

		return File.Exists(path);
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Clears the playback position, the timing and the enable flag, but keeps the loaded or
		// recorded ReplayData.
		m_frameCursor = 0;
		m_deltaTime = 0;
		m_enable = false;
	}

	/// <summary>
	/// Play the specified playerPos.
	/// </summary>
	/// <param name="playerPos">Player position.</param>
	public bool Play(ref Vector3 playerPos)
	{
		// Once the cursor is past the last entry, nothing changes: playerPos, the inputs and
		// deltaTime keep their previous values.
		if(m_frameCursor >= m_replayData.frameDataList.Count) {
			return false;	// 最後のフレームまで再生しおわっていたらfalseを返す
		}

		// フレーム開始
		ReplayData.FrameData frameData = m_replayData.frameDataList[m_frameCursor];
		playerPos.x = frameData.posX;
		playerPos.y = frameData.posY;
		m_deltaTime = frameData.deltaTime;
		// Overwrites the live input state, so during playback the recorded buttons replace
		// whatever MyInput held. Button1 is shot, Button2 is bomb and Button3 is slow, the same
		// mapping Recording uses.
		m_input.Button1 = ((frameData.flags & ReplayData.FrameDataFlags.ShotButton) != 0) ? true : false;
		m_input.Button2 = ((frameData.flags & ReplayData.FrameDataFlags.BombButton) != 0) ? true : false;
		m_input.Button3 = ((frameData.flags & ReplayData.FrameDataFlags.SlowButton) != 0) ? true : false;
		m_gameMgr.autoShot = ((frameData.flags & ReplayData.FrameDataFlags.AutoShot) != 0) ? true : false;

		// Each call consumes exactly one entry, so playback advances one recorded frame per call.
		m_frameCursor++;
		return true;
	}

	/// <summary>
	/// ステージ開始フレームを記録しておく
	/// </summary>
	public void SetStageFramePosition(int stage)
	{
		// Stores the current cursor as the frame where the stage begins; stage indexes playerData
		// directly, so it must lie within that array.
		m_replayData.playerData[stage].framePosition = m_frameCursor;

	}
	/// <summary>
	/// ステージ開始フレームを取得
	/// </summary>
	/// <returns>The stage frame position.</returns>
	public int GetStageFramePosition(int stage)
	{
		return m_replayData.playerData[stage].framePosition;
	}

	/// <summary>
	/// 再生を指定したフレームまで移動する
	/// </summary>
	public void SetPlayCursor(int frame)
	{
		// Jumps playback to a given frame, such as a stored stage start, so the next Play returns
		// that frame's data.
		m_frameCursorBackup = frame;
		m_frameCursor = frame;
	}

	public bool enable {
		get {
			return m_enable;
		}
		set{
			m_enable = value;
		}
	}
	public int randSeed {
		get {
			return m_replayData.seed;
		}
	}
	public GameManager.Charactor charactor {
		get {
			// RecordingStart stores the character as an int, and this getter casts it back to the
			// enum.
			return (GameManager.Charactor)m_replayData.charactorID;
		}
	}
	public GameManager.DifficultyMode difficulty {
		get {
			return (GameManager.DifficultyMode)m_replayData.difficulty;
		}
	}
	public int framePerSecond {
		get {
			return m_replayData.framePerSecond;
		}
	}
	public float deltaTime{
		get {
			return m_deltaTime;
		}
	}
	public int firstStage{
		get {
			return m_replayData.firstStage;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is boss stage.
	/// </summary>
	/// <value><c>true</c> if this instance is boss stage; otherwise, <c>false</c>.</value>
	public bool isBossStage {
		get {
			return m_replayData.isBoss;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is practice.
	/// </summary>
	/// <value><c>true</c> if this instance is practice; otherwise, <c>false</c>.</value>
	public bool isPractice {
		get {
			return m_replayData.isPractice;
		}
	}
	public bool isExtra {
		get {
			return m_replayData.isExtra;
		}
	}
	/// <summary>
	/// ステージ情報の配列
	/// </summary>
	public ReplayData.PlayerDate[] playerData {
		get {
			return m_replayData.playerData;
		}
	}

	public ReplayData replayData {
		get {
			return m_replayData;
		}
	}

	public DateTime startDate {
		get {
			// Converts the MyDate stored by RecordingStart back into a DateTime.
			return m_replayData.date.GetDateTime();
		}
	}

	/// <summary>
	/// SaveReplay writes this name into the replay, so it must be set before saving.
	/// </summary>
	public string name{
		get{ return m_name; }
		set{ m_name = value; }
	}
}
