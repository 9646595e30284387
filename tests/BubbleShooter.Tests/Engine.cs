/*
 * Runs tests one after another, since they share the static Engine, and defines the collection
 * name they join.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

[Xunit.CollectionDefinition("Engine")]
public class EngineCollection {
}
