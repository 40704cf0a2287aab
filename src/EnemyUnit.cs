using UnityEngine;
using UnityEngine.UI;

public class EnemyUnit : Unit {
	protected override void OnKnockOut ()
	{
		// Invoke finds Death by name, so renaming Death silently breaks it.
		if (!IsInvoking("Death")) Invoke("Death", .1f);
	}
	
	public void Death(){
				//adding a variable for how many aliens were killed to the newscast
		NewsCast.aliensKilled++;
		Destroy(gameObject);	
		
	}
}
