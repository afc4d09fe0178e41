using UnityEngine;

/// <summary>
/// Values count up from READY = 0, so inserting a member renumbers every later one. RacingManager
/// reacts to changes into PLAY, PAUSE and FINISH.
/// </summary>
public enum GAME_STATE {
	READY = 0,
	COUNT,
	START,
	PLAY,
	FINISH,
	REGDLG,
	PAUSE,
	TUTORIAL,
	REPLAY,
	REVIEW,
	GAMETIP,
	POINTINFO,
	EVENT,
};
public enum INPUT_STATE {
	NO_TOUCH = 0,
	DOWN,
	DOWNED,
	UP,
};

public enum TEXTURE_STATE {
	normal = 0,
	hover,
	armed,
	nouse,
	all,
};

public enum CONTROL_STATE {
	CONTROL_NONE = 0,
	CONTROL_UP,
	CONTROL_DOWN,
	CONTROL_LEFT,
	CONTROL_RIGHT,
	CONTROL_ANGLELEFT,
	CONTROL_ANGLERIGHT,
};

public enum CAMERA_FOLLOW {
	CAMERA_NORMAL = 0,
	CAMERA_ZOOM,
	CAMERA_HIGH,
	CAMERA_EYEMODE,
};

public enum CAMERA_MODE {
	CAMERAMODE_REAL = 0,
	CAMERAMODE_FOLLOW,
};

public enum TOUCH_STATE {
	TS_NONE = 0,
	TS_ON,
	TS_DOWN,
	TS_DOWNED,
	TS_UP,
	TS_INACTIVE,
	TS_ACTIVE,
	TS_NORMAL,
	TS_NOUSE,
	TS_TEX0,
	TS_TEX1,
	TS_TEX2,
	TS_TEX3,
	TS_TEX4,
	TS_TEX5,
	TS_TEX6,
	TS_TEX7,
	TS_TEX8,
	TS_TEX9,
	TS_TEX10,
	TS_TEX11,
	TS_TEX12,
};

/// <summary>
/// INIT_VIEW is the idle or failed-load view. PART_VIEW is shown once tutorial data has loaded.
/// </summary>
public enum TUTO_STATE {
	INIT_VIEW = 0,
	PART_VIEW,
};

/// <summary>
/// The replay kinds GameManager.ReplayGameData takes as its camera kind: 0 follow camera, 1 fixed
/// camera, 3 review. XML is the tutorial's playback of saved data.
/// </summary>
public enum REPLAYMODE {
	FOLLOW = 0,
	FIXED,
	XML,
	REVIEW,
};

/// <summary>
/// The offset of each upgrade into a sled's three digits of CXMLManager's upgrade string.
/// </summary>
public enum UPGRADE_STATE {
	UPGRADE_NITRO = 0,
	UPGRADE_SIDE,
	UPGRADE_INTERVAL,
};

/// <summary>
/// The sled kinds held in CXMLManager's slot string; BOB_SLOT_NULL (5) marks an empty slot.
/// </summary>
public enum BOB_SLOT_KIND {
	BOB_SLOT_RED = 0,
	BOB_SLOT_BLUE,
	BOB_SLOT_ORANGE,
	BOB_SLOT_PURPLE,
	BOB_SLOT_WHITE,
	BOB_SLOT_NULL,
};
