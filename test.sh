#!/usr/bin/env bash
# Builds every project in the build and runs all tests, from a clean checkout.
set -euo pipefail
cd "$(dirname "$0")"

# Peekaboo.Core and its tests (net10.0).
dotnet test tests/Peekaboo.Core.Tests/Peekaboo.Core.Tests.csproj

# Peekaboo.Desktop (WPF, net10.0-windows): builds here through EnableWindowsTargeting; runs on Windows only.
dotnet build 002_Peekaboo/src/Desktop/Peekaboo.Desktop.csproj
