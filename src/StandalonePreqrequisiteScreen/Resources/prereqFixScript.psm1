# The functions that the prerequisite checks and their fixes call. The tool writes this module to
# %WINDIR%\temp\selrevoPrereq.psm1, imports it in powershell.exe and calls one function. A function
# that fails prints the reason on standard output and ends PowerShell with exit code 1.

function Exit-WithError([string] $Reason) {
    Write-Output $Reason
    exit 1
}

function Get-AccountSid([string] $Account) {
    (New-Object System.Security.Principal.NTAccount($Account)).Translate([System.Security.Principal.SecurityIdentifier]).Value
}

# The local policy's holders of a user right, as secedit lists them: *SID, or a name where the
# account has no SID.
function Get-UserRightHolders([string] $Right) {
    $file = [System.IO.Path]::GetTempFileName()
    try {
        secedit /export /cfg $file /areas USER_RIGHTS | Out-Null
        if ($LASTEXITCODE -ne 0) {
            throw "secedit /export ended with exit code $LASTEXITCODE"
        }
        $line = Get-Content $file | Where-Object { $_ -match "^$Right\s*=" } | Select-Object -First 1
    }
    finally {
        Remove-Item $file -ErrorAction SilentlyContinue
    }
    if (-not $line) {
        return @()
    }
    return @(($line -split '=', 2)[1] -split ',' | ForEach-Object { $_.Trim() } | Where-Object { $_ })
}

function Grant-UserRight([string] $Account, [string] $Right) {
    $sid = Get-AccountSid $Account
    $holders = Get-UserRightHolders $Right
    if ($holders -contains "*$sid") {
        return
    }
    $cfg = [System.IO.Path]::GetTempFileName()
    $db = [System.IO.Path]::ChangeExtension($cfg, 'sdb')
    try {
        # The policy lists every holder of the right, so the new one is added to those it has.
        $entries = @($holders) + "*$sid"
        Set-Content -Path $cfg -Encoding Unicode -Value @(
            '[Unicode]', 'Unicode=yes',
            '[Version]', 'signature="$CHICAGO$"', 'Revision=1',
            '[Privilege Rights]', "$Right = $($entries -join ',')")
        secedit /configure /db $db /cfg $cfg /areas USER_RIGHTS | Out-Null
        if ($LASTEXITCODE -ne 0) {
            throw "secedit /configure ended with exit code $LASTEXITCODE"
        }
    }
    finally {
        Remove-Item ([System.IO.Path]::ChangeExtension($cfg, '*')) -ErrorAction SilentlyContinue
    }
}

# Prints True or False: whether the account holds the user right, such as SeBatchLogonRight.
function Test-UserHasRight([string] $Account, [string] $Right) {
    try {
        $sid = Get-AccountSid $Account
        $holders = Get-UserRightHolders $Right
    }
    catch {
        Exit-WithError "Could not read whether $Account holds ${Right}: $_"
    }
    Write-Output (($holders -contains "*$sid") -or ($holders -contains $Account))
}

function Install-gytWindowsFeature([string] $Name) {
    try {
        Import-Module ServerManager -ErrorAction Stop
        $result = Install-WindowsFeature -Name $Name -ErrorAction Stop
    }
    catch {
        Exit-WithError "Could not install the Windows feature ${Name}: $_"
    }
    if (-not $result.Success) {
        Exit-WithError "Could not install the Windows feature ${Name}: $($result.ExitCode)"
    }
}

# Adds the account named by SELREVO_SERVER_USERNAME to the local Administrators group.
function Set-LocalAdmin {
    $account = $env:SELREVO_SERVER_USERNAME
    try {
        # The group is found by its well-known SID, since its name depends on the language.
        $group = (New-Object System.Security.Principal.SecurityIdentifier('S-1-5-32-544')).Translate([System.Security.Principal.NTAccount]).Value.Split('\')[-1]
        $output = net localgroup $group $account /add 2>&1
    }
    catch {
        Exit-WithError "Could not add $account to the local administrators: $_"
    }
    # System error 1378: the account is already a member.
    if ($LASTEXITCODE -ne 0 -and -not ($output -match '1378')) {
        Exit-WithError "Could not add $account to the local administrators: $output"
    }
}

# Grants the account named by SELREVO_SERVER_USERNAME the right to log on as a batch job.
function Set-LocalRightsBatch {
    $account = $env:SELREVO_SERVER_USERNAME
    try {
        Grant-UserRight $account 'SeBatchLogonRight'
    }
    catch {
        Exit-WithError "Could not grant $account the right to log on as a batch job: $_"
    }
}
