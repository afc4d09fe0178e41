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
};

/// <summary>
/// INIT_VIEW is the idle or failed-load view. PART_VIEW is shown once tutorial data has loaded.
/// </summary>
public enum TUTO_STATE {
	INIT_VIEW = 0,
	PART_VIEW,
};
