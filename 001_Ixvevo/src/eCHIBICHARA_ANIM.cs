/// <summary>
/// ちびキャラのアニメーション種別. Each name, lower-cased, is the end of the clip name
/// "idol_sd_{id:000}_{name}" that HpChibiChara looks up, e.g. BIG_JUMP plays "idol_sd_007_big_jump".
/// </summary>
public enum eCHIBICHARA_ANIM
{
	RESET_POSE = 0,		//!<初期ポーズ
	WAIT,				//!<待機
	IDLE1_SPEAK,		//!<待機（会話）
	IDLE2,				//!<待機2
	DANCE,				//!<ダンス
	DANCE_SONG,			//!<歌いながらダンス
	POSE,				//!<ポーズ
	JUMP,				//!<ジャンプ
	BIG_JUMP,			//!<大ジャンプ
	BANZAI,				//!<バンザイ
	BANZAI_JUMP,		//!<バンザイジャンプ
	HIGHTOUCH_LEFT_IN,	//!<ハイタッチ（左から）
	HIGHTOUCH_RIGHT_IN,	//!<ハイタッチ（右から）
	BYEBYE_START,		//!<バイバイ開始
	BYEBYE_LOOP,		//!<バイバイ（ループ）
}
