/*
 * Seven key activation methods, such as touch, stomp, kill or any input.
 */
using UnityEngine;

public enum KeyActivationMethod {touch,stomp,kill,onoffplates,onetimetouchsensors,anyinput,synchro}
