using UnityEngine;
using SP = GameDefs;
