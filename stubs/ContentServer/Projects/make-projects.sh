#!/usr/bin/env bash
# Makes the content server stand-in's sample project files, Catalogue/*.psproj, as the program's
# Save As writes a project file (PrintShop/ProjectModel/ProjectReadonlyView.Save through 006's
# writer): a database made from 006's Schema.txt holding the project asset, whose blob is the
# project's XML (Project.xml here, a US Letter sign of one page whose first layer holds one clip
# art image, filled in below), with its ProjectAttributes row and the ids of its images, and that
# clip art as an image asset with its bytes and ImageAttributes row. Names, ids and sizes come from
# the catalogue's tables (Projects.txt, Art.txt). Needs SQLite's sqlite3 shell (for readfile).
# Run: bash stubs/ContentServer/Projects/make-projects.sh
set -eu
cd "$(dirname "$0")/../Catalogue"
schema=../../../Solmetix.Data/src/Resources/Schema.txt

# Column $3 of the row of table $1 whose File is $2.
cell() {
  awk -F'\t' -v file="$2" -v column="$3" 'NR == 1 { for (i = 1; i <= NF; i++) at[$i] = i; next } $at["File"] == file { print $at[column] }' "$1"
}

# A Guid as the data layer stores it: the 16 bytes of Guid.ToByteArray, as an SQL blob.
guid() {
  local h
  h=$(echo "$1" | tr -d '-' | tr 'a-f' 'A-F')
  echo "X'${h:6:2}${h:4:2}${h:2:2}${h:0:2}${h:10:2}${h:8:2}${h:14:2}${h:12:2}${h:16:16}'"
}

# The signature that the writer keeps with a blob: the MD5 of its bytes, read as a Guid.
signature() {
  guid "$(md5sum < "$1" | cut -c1-32)"
}

# A fixed id for the text $1 (so that each run makes the same file), in a Guid's text form.
id_for() {
  local h
  h=$(printf %s "$1" | md5sum | cut -c1-32)
  echo "${h:0:8}-${h:8:4}-${h:12:4}-${h:16:4}-${h:20:12}"
}

# EnumImageType's values.
image_type() {
  case "$1" in Photo) echo 1 ;; ClippedPhoto) echo 2 ;; ClipArt) echo 3 ;; Sticker) echo 5 ;; esac
}

# make PROJECT_FILE CLIP_ART_FILE
make() {
  local project=$1 art=$2 xml
  local id name art_id art_name type
  id=$(cell Projects.txt "$project" Id)
  name=$(cell Projects.txt "$project" Name)
  art_id=$(cell Art.txt "$art" Id | tr 'A-F' 'a-f')
  art_name=$(cell Art.txt "$art" Name)
  type=$(cell Art.txt "$art" ImageType)
  xml=$(mktemp)
  sed -e "s/@ID@/$(echo "$id" | tr 'A-F' 'a-f')/" -e "s/@NAME@/$name/" -e "s/@PAGE@/$(id_for "$project page")/" \
      -e "s/@LAYER@/$(id_for "$project layer")/" -e "s/@MARKUP@/$(id_for "$project markup")/" \
      -e "s/@ELEMENT@/$(id_for "$project element")/" -e "s/@ART@/$art_id/" -e "s/@ARTNAME@/$art_name/" -e "s/@FILE@/$art/" \
      -e "s/@TYPE@/$type/" -e "s/@WIDTH@/$(cell Art.txt "$art" Width)/" -e "s/@HEIGHT@/$(cell Art.txt "$art" Height)/" \
      ../Projects/Project.xml > "$xml"

  rm -f "$project"
  {
    echo "PRAGMA page_size = 512;"
    cat "$schema"
    # The project: its XML, its asset, its attributes (version, classification, paper) and its
    # image ids (ProjectImageKeys, 470: the ids joined by commas, in UTF-16).
    echo "INSERT INTO Blobs VALUES (1, $(signature "$xml"), readfile('$xml'));"
    echo "INSERT INTO Assets VALUES (2, $(guid "$id"), 20, '$name', 0, 1, NULL);"
    echo "INSERT INTO ProjectAttributes VALUES (1, 2, $(cell Projects.txt "$project" Version), NULL," \
         "$(guid "$(cell Projects.txt "$project" Classification)"), $(guid 00000000-0000-0000-0000-000000000000)," \
         "$(guid "$(cell Projects.txt "$project" Paperstock)"), NULL, 0);"
    echo "INSERT INTO AssetObjectAttrs VALUES (1, 2, 470, X'$(printf %s "$art_id" | iconv -t UTF-16LE | od -An -tx1 | tr -d ' \n')');"
    # The clip art (VectorImage, 2), in pixels (3), SVG (7).
    echo "INSERT INTO Blobs VALUES (2, $(signature "$art"), readfile('$art'));"
    echo "INSERT INTO Assets VALUES (3, $(guid "$art_id"), 2, '$art_name', 0, 2, NULL);"
    echo "INSERT INTO ImageAttributes VALUES (1, 3, '$art', $(cell Art.txt "$art" Width), $(cell Art.txt "$art" Height), 3, 7," \
         "$(image_type "$type"), $(stat -c %s "$art"), 0);"
  } | sqlite3 "$project"
  rm "$xml"
}

make BirthdayCard.psproj Balloons.svg
make PartyInvitation.psproj PartyHat.svg
