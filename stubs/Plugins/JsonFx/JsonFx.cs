// Stands in for JsonFx (a JSON library): Starter.cs names JsonFx.Json in a using line and uses
// nothing from it, so the namespace is declared empty. A using of a namespace with no types only
// binds inside the same compilation, so src/Game.csproj compiles this file (not Plugins.csproj).
namespace JsonFx.Json { }
