/*
 * Evaluates a boolean gate from its input signals each frame and writes the result into its output
 * signals. The gate's material and the outputs' uUpdate propagation change only when the first
 * output flips, so a steady result triggers no refresh. The and, or and equivalence types read two
 * inputs, not and branch read one, and branch writes two outputs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogicsGate : MonoBehaviour {
	
	public List<LogicsSignal> inputSignals;
	public List<LogicsSignal> outputSignals;
	public LogicsGateType type;	
	public Material materialActive;
	public Material materialInactive;
	
	private bool previous = false;
	
	
	Renderer renderer;
	
	// Use this for initialization
	void Start () {
		// The initial material follows the first output's stored value, before any gate
		// evaluation.
		renderer = (Renderer)GetComponent(typeof(Renderer));
		if (outputSignals[0].value) {
			renderer.material = materialActive;
		} else {
			renderer.material = materialInactive;
		}
		previous = outputSignals[0].value;
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.pauseMenuSwitch) return;
		switch (type) {
		    case LogicsGateType.and:
		        outputSignals[0].value = inputSignals[0].value && inputSignals[1].value;
		        break;
		    case LogicsGateType.or:
		        outputSignals[0].value = inputSignals[0].value || inputSignals[1].value;
		        break;
		    case LogicsGateType.not:
		        outputSignals[0].value = !inputSignals[0].value;
		        break;
		    case LogicsGateType.branch:
		        outputSignals[0].value = outputSignals[1].value = inputSignals[0].value;
		        break;
		    case LogicsGateType.equivalence:
		        outputSignals[0].value = inputSignals[0].value == inputSignals[1].value;
		        break;
		    // Any other type leaves the outputs as they are.
		    default:
		        break;
		}
		
		// Change detection watches only the first output; for branch both outputs carry the same
		// value, so this covers the second as well.
		if (previous == outputSignals[0].value) return;
		previous = outputSignals[0].value;
		
		if (outputSignals[0].value) {
			renderer.material = materialActive;
		} else {
			renderer.material = materialInactive;
		}
		
		outputSignals[0].uUpdate();
		if (type == LogicsGateType.branch) outputSignals[1].uUpdate();
	}
}
