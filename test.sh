#!/usr/bin/env bash
# Builds every project in the build and runs all tests, from a clean checkout.
set -euo pipefail
cd "$(dirname "$0")"

# Peekaboo.Core and its tests (net10.0).
dotnet test tests/Peekaboo.Core.Tests/Peekaboo.Core.Tests.csproj

# Peekaboo.Desktop (WPF, net10.0-windows): builds here through EnableWindowsTargeting; runs on Windows only.
# Its tests (net10.0) compile the Desktop's WPF-free view models and services and run them here.
dotnet build 002_Peekaboo/src/Desktop/Peekaboo.Desktop.csproj
dotnet test tests/Peekaboo.Desktop.Tests/Peekaboo.Desktop.Tests.csproj

# The WinForms program (net48) and its tests, run under Mono and Xvfb with a fresh HOME (the library
# lives under ~/.local/share). MONO_IOMAP=all lets the program's backslash paths stand.
dotnet build 002_Peekaboo/Peekaboo.csproj
dotnet build tests/Peekaboo.Classic.Tests/Peekaboo.Classic.Tests.csproj
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
home=$(mktemp -d)
HOME=$home LANG=C.UTF-8 MONO_IOMAP=all xvfb-run -a mono "$runner" \
    tests/Peekaboo.Classic.Tests/bin/Debug/net48/Peekaboo.Classic.Tests.dll
rm -rf "$home"
