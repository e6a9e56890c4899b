/*
 * Keeps a Moments.Recorder buffering frames and exports them when Equals is pressed. Recorder
 * callbacks track saving progress and the last saved path for the on-screen labels, and recording
 * restarts after each file is saved.
 */
using UnityEngine;
using System;

[AddComponentMenu( "" ), RequireComponent( typeof( Moments.Recorder ) )]
public class Record : MonoBehaviour 
{
	private Moments.Recorder m_Recorder;
	private float m_Progress = 0;
	private bool m_IsSaving = false;
	private string m_LastFile = string.Empty;

	private void Start() 
	{
		m_Recorder = GetComponent<Moments.Recorder>();
		m_Recorder.Record();

		m_Recorder.OnPreProcessingDone  = OnProcessingDone;
		m_Recorder.OnFileSaveProgress   = OnFileSaveProgress;
		m_Recorder.OnFileSaved          = OnFileSaved;
    }

	private void OnProcessingDone()
	{
		m_IsSaving = true;
	}

	private void OnFileSaveProgress( int id, float percent )
	{
		// A value of 0.25 is shown as 25.00 in the progress label.
		m_Progress = percent * 100;
	}

	private void OnFileSaved( int id, string filepath )
	{
		m_LastFile = filepath;
		m_IsSaving = false;
		// Record is called again so that buffering resumes after the export.
		m_Recorder.Record();
	}

	private void OnDestroy()
	{
	}

	private void Update() 
    {
		if ( Input.GetKeyDown( KeyCode.Equals ) )
		{
			m_Recorder.Save();
			m_Progress = 0;
		}
	}

    private void OnGUI()
	{
		// Every Begin call needs its matching End in reverse order, and the 10-pixel spaces offset
		// the labels from the top-left corner.
		GUILayout.BeginHorizontal();
		GUILayout.Space( 10f );
		GUILayout.BeginVertical();
		GUILayout.Space( 10f );
		
		GUILayout.Label( "Press [EQUALS] to export the buffered frames to a gif file." );		
		GUILayout.Label( "Recorder State : " + m_Recorder.State.ToString() );
		
		if ( m_IsSaving )
		{
			GUILayout.Label( "Progress Report : " + m_Progress.ToString("F2") + "%" );
		}
		
		if ( !string.IsNullOrEmpty( m_LastFile ) )
		{
			GUILayout.Label( "Last File Saved : " + m_LastFile );
		}
		
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}
}
