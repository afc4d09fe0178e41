/*
 * Loads a course's review scene asynchronously through LoadingManager, and skips the call while a
 * load is already in progress.
 */
using UnityEngine;

public class ReviewManager : MonoBehaviour 
{
	//======================================================================================
	/// ReviewScene 으로 전환 후 리뷰를 보여줌
	//======================================================================================
	public void	Preview( byte bCourseID )
	{
        if (LoadingManager.m_LodingProcess != null)
            return;

		// Course 3 gives ReviewScene_03, while course 12 gives ReviewScene_012.
		string strReviewSceneName = "ReviewScene_0" + bCourseID;
		Define.Log("Review = " + strReviewSceneName);
                
		LoadingManager.LodingProcess(Application.LoadLevelAsync(strReviewSceneName), strReviewSceneName);
		CXMLManager.m_bMainStatus = 2;
	}
}
