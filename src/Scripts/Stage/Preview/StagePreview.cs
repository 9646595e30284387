using UnityEngine;
using Common.Check;
using Common.Log;
using SP = GameDefs;
