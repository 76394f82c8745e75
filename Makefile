# make test: builds everything (the C stand-in included) and runs all the tests.
# make run: starts the editor (under Xvfb when there is no display).
EDITOR = Editor/bin/Debug/net48
TESTS = tests/bin/Debug/net48
NUGET ?= $(shell dotnet nuget locals global-packages -l | sed "s/^global-packages: //")
XUNIT = $(NUGET:/=)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export MONO_IOMAP = all

editor:
	dotnet build Editor/Editor.csproj
	gcc -shared -fPIC -o $(EDITOR)/libwin32stub.so stubs/native/win32stub.c

build: editor
	dotnet build tests/Tests.csproj
	cp $(EDITOR)/libwin32stub.so $(TESTS)/

test: build
	xvfb-run -a mono $(XUNIT) $(TESTS)/Tests.dll -noshadow -parallel none

run: editor
	cd $(EDITOR) && if [ -n "$$DISPLAY" ]; then mono Editor.exe; else xvfb-run -a mono Editor.exe; fi

.PHONY: editor build test run
