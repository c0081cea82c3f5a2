using UnityEngine;

/// <summary>
/// The tutorial. Its steps ask for each sphere state in turn, in the order GRISphere.SetState checks
/// them, and a hint control shows the state asked for. The step is kept in PlayerPrefs, so a finished
/// tutorial stays finished.
/// </summary>
public class GRITutorial : KGFObject {
	
	/// <summary>
	/// One hint per GRISphere.eState, in enum order.
	/// </summary>
	public dfControl[] itsHints;
	
	static readonly GRISphere.eState[] itsSteps = {
		GRISphere.eState.eLeftTop,
		GRISphere.eState.eRightTop,
		GRISphere.eState.eLeftBottom,
		GRISphere.eState.eRightBottom,
		GRISphere.eState.eLeftTopRightBottom,
		GRISphere.eState.eRightTopLeftBottom,
		GRISphere.eState.eClosed
	};
	
	private int itsTutorialState;
	
	protected override void KGFAwake() {
		base.KGFAwake();
		
		itsTutorialState = PlayerPrefs.GetInt("tutorial");
	}
	
	void Update () {
		if(GRIStarter.GetMode() == GRIStarter.Mode.Training && itsTutorialState < itsSteps.Length) {
			EnableButton(itsSteps[itsTutorialState]);
		}
	}
	
	public int GetTutorialState() {
		return itsTutorialState;
	}
	
	/// <summary>
	/// After the last step the tutorial is saved as done, and the parts come with hints.
	/// </summary>
	public void IncrementTutorialState() {
		itsTutorialState++;
		
		if(itsTutorialState == itsSteps.Length) {
			PlayerPrefs.SetInt("tutorial", itsTutorialState);
			GRIStarter.SetMode(GRIStarter.Mode.IngameTraining);
		}
	}
	
	public void ResetTutorial() {
		itsTutorialState = 0;
		PlayerPrefs.SetInt("tutorial", itsTutorialState);
	}
	
	public void EnableButton(GRISphere.eState theState) {
		for(int i = 0; i < itsHints.Length; i++) {
			itsHints[i].IsVisible = (i == (int)theState);
		}
	}
}
